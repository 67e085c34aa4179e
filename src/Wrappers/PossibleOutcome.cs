/*
 * One outcome: the id of the next choice node, a description, and a dialog that supplies the
 * summary.
 */
using SeltaRex.Models;
using SeltaRex.Contracts.Wrappers;
using Newtonsoft.Json;

namespace SeltaRex.Wrappers
{
    public class PossibleOutcome : ISummarizable
    {
        public int NextChoiceNodeId { get; set; }

        public Dialog Dialog { get; set; } = new Dialog();

        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Left out of JSON; shows the id in brackets and then the description, e.g. "[3] Run".
        /// </summary>
        [JsonIgnore]
        public string ListFormat => ToString();

        public override string ToString()
        {
            return $"[{NextChoiceNodeId}] {Description}";
        }

        public string GetSummary()
        {
            return Dialog.GetSummary();
        }
    }
}
