/*
 * One dialog of a choice moment: numbered spoken lines plus an optional ambient sound and
 * background image, each held as a FileName. The setters raise change notifications so bound
 * editors refresh. Json.NET stores every public property when the scenario is saved. GetSummary
 * builds the text the scenario editor shows, reusing DialogLine.ToString for each line.
 */
using System.Collections.ObjectModel;
using System.Text;
using Newtonsoft.Json;
using ReactiveUI;
using SeltaRex.Contracts.Wrappers;
using SeltaRex.Wrappers;

namespace SeltaRex.Models
{
    // ReactiveObject is a data contract; OptOut has Json.NET store every public property anyway.
    [JsonObject(MemberSerialization.OptOut)]
    public class Dialog : ReactiveObject, ISummarizable
    {
        private int sequence;
        private FileName? ambientAudioReference;
        private FileName? backgroundImageReference;

        public int Sequence
        {
            get => sequence;
            set => this.RaiseAndSetIfChanged(ref sequence, value);
        }

        /// <summary>
        /// Settable so Json.NET can fill it on load; replacing the collection raises no change
        /// notification.
        /// </summary>
        public ObservableCollection<DialogLine> DialogLines { get; set; } = new ObservableCollection<DialogLine>();

        public FileName? AmbientAudioReference
        {
            get => ambientAudioReference;
            set => this.RaiseAndSetIfChanged(ref ambientAudioReference, value);
        }

        public FileName? BackgroundImageReference
        {
            get => backgroundImageReference;
            set => this.RaiseAndSetIfChanged(ref backgroundImageReference, value);
        }

        /// <summary>
        /// The sequence number the next dialog line gets.
        /// </summary>
        public int GetDialogLineSequence()
        {
            // Relies on lines being numbered 1 to Count: with three lines the next gets 4. A
            // delete that left a gap would hand out a number already in use.
            return DialogLines.Count + 1;
        }

        /// <summary>
        /// Its media, then one line per dialog line; empty for a dialog without either.
        /// </summary>
        public string GetSummary()
        {
            StringBuilder summary = new StringBuilder();
            if (AmbientAudioReference != null) summary.AppendLine($"Achtergrondgeluid: {AmbientAudioReference}");
            if (BackgroundImageReference != null) summary.AppendLine($"Achtergrondafbeelding: {BackgroundImageReference}");
            foreach (DialogLine dialogLine in DialogLines)
            {
                // Append rather than AppendLine, so the media tags that follow stay on the same
                // line before AppendLine ends it.
                summary.Append(dialogLine);
                if (dialogLine.AudioReference != null) summary.Append($" [geluid: {dialogLine.AudioReference}]");
                if (dialogLine.ImageReference != null) summary.Append($" [afbeelding: {dialogLine.ImageReference}]");
                summary.AppendLine();
            }
            return summary.ToString();
        }

        public override string ToString()
        {
            return $"Dialoog {Sequence} ({DialogLines.Count} dialooglijnen)";
        }
    }
}
