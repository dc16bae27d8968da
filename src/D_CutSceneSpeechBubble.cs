/*
 * Speech bubble line; C_TaskNotification compares its cutSceneId and index against task triggers.
 */
using UnityEngine;

[System.Serializable]
public class D_CutSceneSpeechBubble
{
    public string cutSceneId;
    public int index;
    public string targetId;
    public string speech;
}
