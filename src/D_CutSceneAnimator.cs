/*
 * Serializable pair linking a string id to an Animator reference.
 */
using UnityEngine;

[System.Serializable]
public class D_CutSceneAnimator
{
    public string id;
    public Animator anim;
}
