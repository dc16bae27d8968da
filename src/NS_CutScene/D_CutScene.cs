/*
 * Serializable cutscene: an id plus a list of groups, each group holding sequence steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NS_CutScene
{
    [System.Serializable]
    public class D_CutScene
    {
        public string id;
        public List<D_CutSceneSequences> cutSceneSequencesList;
    }
}
