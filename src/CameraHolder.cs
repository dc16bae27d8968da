using UnityEngine;

/// <summary>
/// Holds the town camera for the scripts that move or read it.
/// </summary>
public class CameraHolder : MonoBehaviour
{
    public static CameraHolder Instance { get; private set; }

    public Camera townCamera;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
