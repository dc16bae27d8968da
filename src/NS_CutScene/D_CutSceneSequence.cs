/*
 * One cutscene step: a sequence type plus a list of Unity Object references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NS_CutScene
{
    [System.Serializable]
    public class D_CutSceneSequence
    {
        public CutSceneSequenceType type;
        public List<Object> objs;
    }
}
