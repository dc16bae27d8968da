/*
 * Adds an Animator at start when the object lacks one, assigns the given controller and plays the
 * given clip by its name.
 */
using UnityEngine;

public class TestAnimation : MonoBehaviour
{
    public RuntimeAnimatorController animatorController;
    public AnimationClip clip;

    // Start is called before the first frame update
    void Start()
    {
        if (GetComponent<Animator>() == null)
        {
            Animator anim = transform.gameObject.AddComponent<Animator>();

            anim.runtimeAnimatorController = animatorController;
            anim.Play(clip.name);
        }
    }
}
