namespace NS_CutScene
{
    /// <summary>
    /// What one cut scene step does; DB_CutScene builds the steps and C_CutScene plays them.
    /// </summary>
    public enum CutSceneSequenceType
    {
        None,
        Positioning,
        CharacterMovement,
        CameraMovement,
        CameraFollow,
        CharacterAnimation,
        MiscAnimation,
        NewItemAnimation,
        Particle,
        Audio,
        Delay,
        Dialogue,
        SpeechBubble,
        FadeBlack,
        CheckTaskCompletion,
        ShowStaticBackground,
        HideStaticBackground
    }
}
