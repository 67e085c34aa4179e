/*
 * Pairs a loaded scenario, which may be null, with a message that starts as a fixed default text.
 */
using SeltaRex.Models;

namespace SeltaRex.Wrappers
{
    public class LoadScenarioResult
    {
        public string Message { get; set; }

        public Scenario? Scenario { get; set; }

        public LoadScenarioResult(Scenario? scenario)
        {
            Scenario = scenario;
            Message = "Geen nieuws is goed nieuws.";
        }
    }
}
