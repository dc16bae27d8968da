/*
 * Serializable character definition set in the Inspector: id, display name, default portrait,
 * model prefab, town model object and two animator controllers. Its fields are private and
 * serialized, and each property only has a getter, so other code can read a character but cannot
 * change it through them.
 */
using UnityEngine;
using NS_DialogueCharacter;

namespace NS_DialogueCharacter
{
    [System.Serializable]
    public class D_DialogueCharacter
    {
        [SerializeField]
        private CharacterId id;
        [SerializeField]
        private string name;
        [SerializeField]
        private Sprite defaultPortraitArt;
        [SerializeField]
        private GameObject modelPrefab;
        /// <summary>
        /// Exposed under the property name TownModel, not by its field name.
        /// </summary>
        [SerializeField]
        private GameObject townModelGameObj;
        [SerializeField]
        private RuntimeAnimatorController modelAnimator;
        [SerializeField]
        private RuntimeAnimatorController faceAnimator;

        public CharacterId Id { get => id; }
        public string Name { get => name; }
        public GameObject TownModel { get => townModelGameObj; }
        public Sprite DefaultPortraitArt { get => defaultPortraitArt; }
        public GameObject ModelPrefab { get => modelPrefab; }
        public RuntimeAnimatorController ModelAnimator { get => modelAnimator; }
        public RuntimeAnimatorController FaceAnimator { get => faceAnimator; }
    }
}
