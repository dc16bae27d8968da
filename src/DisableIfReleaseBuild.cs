using UnityEngine;

public class DisableIfReleaseBuild : UnityEngine.MonoBehaviour
{
    void Start()
    {
        // Deactivates in release builds only; this object's Awake and OnEnable callbacks have
        // already run.
        if (!Debug.isDebugBuild) gameObject.SetActive( false );
    }
}
