namespace NS_DialogueCharacter
{
    /// <summary>
    /// The speakers of the dialogue data; None marks an empty slot or a line with no speaker.
    /// </summary>
    public enum CharacterId
    {
        None,
        Betty,
        Bobby,
        Carlos,
        Olive
    }
}
