/*
 * The saved scenario: its name and choice moments, written as indented JSON without the derived
 * Characters list. That list is empty after loading. PopulateCharacterCollection rebuilds it from
 * every dialog line, so it must run before Characters is read.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using SeltaRex.Wrappers;

namespace SeltaRex.Models
{
    public class Scenario
    {
        public string Name { get; set; } = string.Empty;

        public ObservableCollection<ChoiceNode> ChoiceNodes { get; set; } = new ObservableCollection<ChoiceNode>();

        /// <summary>
        /// Every character that speaks a line, once each; rebuilt by PopulateCharacterCollection.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Character> Characters { get; set; } = new ObservableCollection<Character>();

        /// <summary>
        /// Each read serialises the whole scenario again, so the text always reflects the current
        /// edits.
        /// </summary>
        [JsonIgnore]
        public string JSON => JsonConvert.SerializeObject(this, Formatting.Indented);

        public void PopulateCharacterCollection()
        {
            Characters.Clear();
            foreach (ChoiceNode node in ChoiceNodes)
            {
                foreach (Dialog dialog in node.Dialogs) AddCharactersOf(dialog);
                // Outcome dialogs are walked too, so a character who speaks only in an outcome is
                // still listed.
                foreach (PossibleOutcome outcome in node.PossibleOutcomes) AddCharactersOf(outcome.Dialog);
            }
        }

        private void AddCharactersOf(Dialog dialog)
        {
            foreach (DialogLine dialogLine in dialog.DialogLines)
            {
                if (!dialogLine.Character.IsDummyCharacter() && !Characters.Contains(dialogLine.Character))
                {
                    Characters.Add(dialogLine.Character);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
