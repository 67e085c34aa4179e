namespace SeltaRex.Contracts.Wrappers
{
    /// <summary>
    /// Something the scenario editor can describe in its summary box.
    /// </summary>
    public interface ISummarizable
    {
        string GetSummary();
    }
}
