namespace NS_DialogueCharacter
{
    /// <summary>
    /// Which slot a character takes in one dialogue.
    /// </summary>
    [System.Serializable]
    public class D_DialogueCharacterPosition
    {
        public CharacterId characterId;
        public SlotPosition slotPosition;
    }
}
