/*
 * Serializable wrapper holding one ordered list of D_CutSceneSequence steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NS_CutScene
{
    [System.Serializable]
    public class D_CutSceneSequences
    {
        public List<D_CutSceneSequence> cutSceneSequenceList;
    }
}
