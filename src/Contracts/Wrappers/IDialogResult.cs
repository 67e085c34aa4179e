/*
 * A window's outcome; Undefined, the enum default, means no Ok.
 */
namespace SeltaRex.Contracts.Wrappers
{
    public interface IDialogResult
    {
        public enum ResponseType
        {
            Undefined,
            Ok
        }

        ResponseType Type { get; set; }
    }
}
