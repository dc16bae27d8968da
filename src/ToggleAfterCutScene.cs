/*
 * Sets listed objects active or inactive when a matching cut scene ends, listening only while this
 * component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleAfterCutScene : MonoBehaviour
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
        C_CutScene.OnCutSceneEnded += Toggle;
    }

    void OnDisable()
    {
        C_CutScene.OnCutSceneEnded -= Toggle;
    }

    private void Toggle(string _cutSceneId)
    {
        // Every entry whose id matches is applied, so several entries may share one cut scene id.
        foreach (ToggleObj obj in toggleObjs)
        {
            if (obj.cutSceneId == _cutSceneId)
            {
                obj.obj.SetActive(obj.toggleState);
            }
        }
    }
}
