using Newtonsoft.Json;
using ReactiveUI;

namespace SeltaRex.Models
{
    /// <summary>
    /// A character speaking dialog lines. Every line stores its own copy, so two characters with
    /// the same first name are the same character.
    /// </summary>
    // ReactiveObject is a data contract; OptOut has Json.NET store every public property anyway.
    [JsonObject(MemberSerialization.OptOut)]
    public class Character : ReactiveObject
    {
        private string firstName = string.Empty;

        public string FirstName
        {
            get => firstName;
            set => this.RaiseAndSetIfChanged(ref firstName, value);
        }

        /// <summary>
        /// The blank character a line holds while nobody speaks it.
        /// </summary>
        public bool IsDummyCharacter()
        {
            return string.IsNullOrEmpty(FirstName);
        }

        public override string ToString()
        {
            return FirstName;
        }

        public override bool Equals(object? obj)
        {
            return obj is Character that && FirstName == that.FirstName;
        }

        public override int GetHashCode()
        {
            return FirstName?.GetHashCode() ?? 0;
        }
    }
}
