/*
 * Cutscene record with an id and a string array, and with its sequences held as one string.
 */
using UnityEngine;

namespace NS_CutScene
{
    [System.Serializable]
    public class D_CutScene_JsonData
    {
        public string id;
        public string[] characterList;
        public string strCutSceneSequencesList;
    }
}
