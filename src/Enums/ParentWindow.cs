namespace SeltaRex.Enums
{
    /// <summary>
    /// The window that owns a confirmation dialog.
    /// </summary>
    public enum ParentWindow
    {
        ScenarioEditorWindow,
        DialogEditorWindow
    }
}
