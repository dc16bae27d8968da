namespace NS_DialogueCharacter
{
    /// <summary>
    /// The four portrait slots of the dialogue box, two on each side; None means no slot.
    /// </summary>
    public enum SlotPosition
    {
        None,
        Left1,
        Left2,
        Right1,
        Right2
    }
}
