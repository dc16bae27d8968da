using UnityEngine;

public class DisableIfReleaseBuild : UnityEngine.MonoBehaviour
{
    void Start()
    {
        // Deactivates in every build; this object's Awake and OnEnable callbacks have already run.
        gameObject.SetActive( false );
    }
}
