/*
 * Serializable pair linking a string id to an AudioClip reference.
 */
using UnityEngine;

[System.Serializable]
public class D_CutSceneAudio
{
    public string id;
    public AudioClip clip;
}
