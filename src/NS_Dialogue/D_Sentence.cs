/*
 * One dialogue line: speaker, portrait and face visuals, text and sound, with overrideTownAnimator
 * defaulting to true for new instances.
 */
using UnityEngine;
using NS_DialogueCharacter;

namespace NS_Dialogue
{
    [System.Serializable]
    public class D_Sentence
    {
        public CharacterId characterId;
        public Sprite portraitArt;
        public AnimationClip portraitAnimation;
        public AnimationClip faceAnimation;
        [TextArea(1, 5)]
        public string text;
        public AudioClip sound;

        public bool overrideTownAnimator = true;
    }
}
