namespace SeltaRex.Enums
{
    /// <summary>
    /// The kinds of media a scenario refers to; each has its own folder under the scenarios path.
    /// </summary>
    public enum FileType
    {
        Image,
        BackgroundImage,
        Audio,
        AmbientAudio,
        Video
    }
}
