/*
 * Serializable dialogue holding an id, the slot each character stands in, and an array of
 * sentences. It looks up slots and characters in both directions and returns sentences through a
 * bounds-checked getter.
 */
using UnityEngine;
using NS_DialogueCharacter;

namespace NS_Dialogue
{
    [System.Serializable]
    public class D_Dialogue
    {
        public string id;
        public D_DialogueCharacterPosition[] characterPositions;
        public D_Sentence[] sentences;

        public string Id { get { return id; } }
        public D_DialogueCharacterPosition[] CharacterPositions { get { return characterPositions; } }
        public int TotalSentences { get { return sentences.Length; } }

        /// <summary>
        /// Linear scan that returns the first matching slot; a speaker with no entry gets
        /// SlotPosition.None.
        /// </summary>
        public SlotPosition GetCharacterPosition(CharacterId _speaker)
        {
            foreach (var characterPosition in characterPositions)
            {
                if (characterPosition.characterId == _speaker)
                {
                    return characterPosition.slotPosition;
                }
            }

            return SlotPosition.None;
        }

        /// <summary>
        /// Reverse lookup: the first entry found in that slot wins, and an empty slot gives
        /// CharacterId.None.
        /// </summary>
        public CharacterId GetCharacter(SlotPosition _position)
        {
            foreach (var characterPosition in characterPositions)
            {
                if (characterPosition.slotPosition == _position)
                {
                    return characterPosition.characterId;
                }
            }

            return CharacterId.None;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing; with 3 sentences, only indexes 0
        /// to 2 return one.
        /// </summary>
        public D_Sentence GetSentence(int _index)
        {
            if (_index < 0 || _index > sentences.Length - 1) return null;

            return sentences[_index];
        }
    }
}
