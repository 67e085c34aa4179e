using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using ReactiveUI;
using SeltaRex.Wrappers;

namespace SeltaRex.Models
{
    /// <summary>
    /// A choice moment. Its Id is its identity: two nodes with the same Id are the same moment.
    /// </summary>
    // ReactiveObject is a data contract; OptOut has Json.NET store every public property anyway.
    [JsonObject(MemberSerialization.OptOut)]
    public class ChoiceNode : ReactiveObject, IComparable<ChoiceNode>
    {
        private int id;
        private string title = string.Empty;
        private string description = string.Empty;

        public int Id
        {
            get => id;
            set => this.RaiseAndSetIfChanged(ref id, value);
        }

        public string Title
        {
            get => title;
            set => this.RaiseAndSetIfChanged(ref title, value);
        }

        public string Description
        {
            get => description;
            set => this.RaiseAndSetIfChanged(ref description, value);
        }

        public ObservableCollection<Dialog> Dialogs { get; set; } = new ObservableCollection<Dialog>();

        public ObservableCollection<PossibleOutcome> PossibleOutcomes { get; set; } = new ObservableCollection<PossibleOutcome>();

        /// <summary>
        /// The sequence number the next dialog gets.
        /// </summary>
        public int GetDialogSequence()
        {
            return Dialogs.Count + 1;
        }

        /// <summary>
        /// Orders by Id, then by Title, as Sorter.Sort does.
        /// </summary>
        public int CompareTo(ChoiceNode? other)
        {
            if (other is null) return 1;
            int result = Id.CompareTo(other.Id);
            return result != 0 ? result : string.Compare(Title, other.Title, StringComparison.Ordinal);
        }

        public override bool Equals(object? obj)
        {
            return obj is ChoiceNode that && Id == that.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override string ToString()
        {
            // For example id 3 with title "Het bos" shows as "[3] Het bos".
            return $"[{Id}] {Title}";
        }
    }
}
