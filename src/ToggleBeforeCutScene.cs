/*
 * Sets listed objects active or inactive as soon as a matching cut scene starts, listening to
 * C_CutScene's start event only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleBeforeCutScene : MonoBehaviour
{
    [System.Serializable]
    public class ToggleObj
    {
        public string cutSceneId;

        public bool toggleState;
        public GameObject obj;
    }

    public List<ToggleObj> toggleObjs;

    void OnEnable()
    {
        C_CutScene.OnCutSceneStarted += Toggle;
    }

    void OnDisable()
    {
        C_CutScene.OnCutSceneStarted -= Toggle;
    }

    private void Toggle(string _cutSceneId)
    {
        foreach (ToggleObj obj in toggleObjs)
        {
            if (obj.cutSceneId == _cutSceneId)
            {
                // Entries are applied in list order, so a later entry for the same object wins.
                obj.obj.SetActive(obj.toggleState);
            }
        }
    }
}
