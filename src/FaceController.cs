using UnityEngine;

/// <summary>
/// Sits on a character model and switches the face shown by its face Animator.
/// </summary>
public class FaceController : MonoBehaviour
{
    [SerializeField]
    private Animator faceAnimator;

    /// <summary>
    /// Plays the face state of that name, e.g. the name of a sentence's face clip.
    /// </summary>
    public void ChangeFace(string _faceName)
    {
        faceAnimator.Play(_faceName);
    }
}
