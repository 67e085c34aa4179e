/*
 * One spoken line of a dialog: its number, speaker, text and an optional sound and picture. The
 * setters raise change notifications for the editor. ToString gives the form that
 * Dialog.GetSummary and the tests use.
 */
using Newtonsoft.Json;
using ReactiveUI;
using SeltaRex.Wrappers;

namespace SeltaRex.Models
{
    // ReactiveObject is a data contract; OptOut has Json.NET store every public property anyway.
    [JsonObject(MemberSerialization.OptOut)]
    public class DialogLine : ReactiveObject
    {
        private int sequence;
        /// <summary>
        /// Starts as a blank character rather than null, so a new line counts as spoken by nobody.
        /// </summary>
        private Character character = new Character();
        private string text = string.Empty;
        private FileName? audioReference;
        private FileName? imageReference;

        public int Sequence
        {
            get => sequence;
            set => this.RaiseAndSetIfChanged(ref sequence, value);
        }

        public Character Character
        {
            get => character;
            set => this.RaiseAndSetIfChanged(ref character, value);
        }

        public string Text
        {
            get => text;
            set => this.RaiseAndSetIfChanged(ref text, value);
        }

        public FileName? AudioReference
        {
            get => audioReference;
            set => this.RaiseAndSetIfChanged(ref audioReference, value);
        }

        public FileName? ImageReference
        {
            get => imageReference;
            set => this.RaiseAndSetIfChanged(ref imageReference, value);
        }

        /// <summary>
        /// A blank speaker drops the name and colon, so an unassigned first line reads "1. Wie is
        /// daar?", as DialogEditorTests expects.
        /// </summary>
        public override string ToString()
        {
            // For example line 2 spoken by Jan shows as "2. Jan: Goedemorgen".
            return Character.IsDummyCharacter() ? $"{Sequence}. {Text}" : $"{Sequence}. {Character.FirstName}: {Text}";
        }
    }
}
