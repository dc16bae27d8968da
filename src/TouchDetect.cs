/*
 * Static helpers reading only the first touch: phase checks for start, hold and end, its screen
 * position, and conversions to a camera ray or world point.
 */
using UnityEngine;

public static class TouchDetect
{
    public static bool TouchStart()
    {
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            return true;
        }

        return false;
    }

    public static bool Touching()
    {
        // Moved and Stationary both count as touching, so a held finger reports true each frame
        // between Began and Ended.
        if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary))
        {
            return true;
        }

        return false;
    }

    public static bool TouchEnd()
    {
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Reads touches[0] without checking touchCount, so callers need at least one active touch
    /// first.
    /// </summary>
    public static Vector2 TouchPosition
    {
        get { return Input.touches[0].position; }
    }

    public static Ray RayFromScreenToTouchPosition(Camera _camera)
    {
        return _camera.ScreenPointToRay(Input.touches[0].position);
    }

    public static Vector3 ScreenToWorld(Camera _camera, float _distanceFromCamera)
    {
        return _camera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, _distanceFromCamera));
    }
}
