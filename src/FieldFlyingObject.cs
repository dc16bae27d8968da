/*
 * Moves one pooled UI icon across the screen and hides it when it arrives. A public Fly or
 * FlyBezier call sets the sprite, size, start position and spin flag. It then activates the object
 * and starts a wrapper coroutine. The wrapper waits on a per-frame movement coroutine, deactivates
 * the object and invokes the caller's callback. Meanwhile Update rotates the transform whenever
 * the shared spin flag is set. Movement is either an eased straight line or a quadratic Bezier arc
 * through a randomly chosen control point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FieldFlyingObject : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private RectTransform rectTransform;

    /// <summary>
    /// Degrees per second added to the z rotation while spinning; Update scales it by
    /// Time.deltaTime so the turn rate does not depend on frame rate.
    /// </summary>
    [SerializeField]
    private float rotateSpeed;
    bool spin = false;

    private void Update()
    {
        if (spin)
        {
            transform.localEulerAngles = new Vector3(
                  transform.localEulerAngles.x,
                  transform.localEulerAngles.y,
                  transform.localEulerAngles.z + rotateSpeed * Time.deltaTime
                );
        }
    }
    public void Fly(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite[] _sprites, bool _spin = false ,Action _reach = null)
    {
        spin = _spin;
        // Random.Range with int arguments excludes the upper bound, so any index of the array can
        // be picked; the array must hold at least one sprite.
        icon.sprite = _sprites[UnityEngine.Random.Range(0, _sprites.Length)];
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        // The coroutine is started after SetActive(true) because Unity cannot start a coroutine on
        // an inactive object.
        StartCoroutine(FlyCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }

    public void Fly(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite _sprite, bool _spin = false, Action _reach = null)
    {
        spin = _spin;
        icon.sprite = _sprite;
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }

    IEnumerator FlyCorou(Vector3 _initialPos, Vector3 _destination, float _duration, Action _reach = null)
    {
        // The object is deactivated only after the movement finishes, and that is what marks this
        // icon idle again for the pool, which checks activeInHierarchy.
        yield return StartCoroutine(FlyToTarget(rectTransform, _initialPos, _destination, _duration));
        gameObject.SetActive(false);
        _reach?.Invoke();
    }

    IEnumerator FlyToTarget(RectTransform _rectTransform, Vector3 _origin, Vector3 _destination, float duration)
    {
        var i = 0.0f;
        // i advances by deltaTime / duration each frame. With duration 0.5 at 60 fps it grows
        // about 0.033 per frame, so the loop runs about 30 frames.
        var rate = 1.0f / duration;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // SmoothStep clamps its input, so the final step that pushes i past 1 still lands
            // exactly on the destination; z is kept from the current position.
            _rectTransform.position = new Vector3(Mathf.Lerp(_origin.x, _destination.x, Mathf.SmoothStep(0f, 1f, i)), Mathf.Lerp(_origin.y, _destination.y, Mathf.SmoothStep(0f, 1f, i)), _rectTransform.position.z);
            yield return null;
        }
    }

    public void FlyBezier(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite _sprite, bool _spin = false, Action _reach = null)
    {
        spin = _spin;
        icon.sprite = _sprite;
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyBezierCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }

    public void FlyBezier(Vector3 _origin, Vector3 _destination, float _duration, Vector2 _size, Sprite[] _sprites, bool _spin = false, Action _reach = null)
    {
        spin = _spin;
        icon.sprite = _sprites[UnityEngine.Random.Range(0, _sprites.Length)];
        gameObject.GetComponent<RectTransform>().position = _origin;
        rectTransform.sizeDelta = _size;
        gameObject.SetActive(true);
        StartCoroutine(FlyBezierCorou(gameObject.GetComponent<RectTransform>().position, _destination, _duration, _reach));
    }

    IEnumerator FlyBezierCorou(Vector3 _initialPos, Vector3 _destination, float _duration, Action _reach = null)
    {
        // The int overload returns 0 or 1 and so picks one of two arcs: the control point is the
        // midpoint shifted by (-2.5, -1, 0) or by (1, 2.5, 0).
        var rand = UnityEngine.Random.Range(0, 2);
        if (rand == 0)
        {
            yield return StartCoroutine(FlyBezierToTarget(rectTransform, _initialPos, ((_initialPos + _destination) * .5f) + (Vector3.down + (Vector3.left* 2.5f)), _destination, _duration));
        }
        if(rand == 1)
        {
            yield return StartCoroutine(FlyBezierToTarget(rectTransform, _initialPos, ((_initialPos + _destination) * .5f) + (Vector3.up* 2.5f)+ Vector3.right, _destination, _duration));
        }
        gameObject.SetActive(false);
        spin = false;
        _reach?.Invoke();
    }

    IEnumerator FlyBezierToTarget(RectTransform _rectTransform, Vector3 _origin, Vector3 _midPos, Vector3 _destination, float duration)
    {
        var i = 0.0f;
        var rate = 1.0f / duration;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // This is a quadratic Bezier, (1-i)²·origin + 2(1-i)i·mid + i²·destination. It starts
            // at origin when i is 0, ends at destination when i is 1, and bends toward the control
            // point in between.
            _rectTransform.position = Mathf.Pow(1 - i, 2) * _origin + 2 * (1 - i) * i * _midPos + Mathf.Pow(i, 2) * _destination;
            yield return null;
        }
    }
}
