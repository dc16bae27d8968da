/*
 * Dialogue record with the same id and positions as D_Dialogue, but with sentences held as one
 * string.
 */
using UnityEngine;
using NS_DialogueCharacter;

namespace NS_Dialogue
{
    [System.Serializable]
    public class D_Dialogue_JsonData
    {
        public string id;
        public D_DialogueCharacterPosition[] characterPositions;
        public string sentences;
    }
}
