using SeltaRex.Contracts.Wrappers;

namespace SeltaRex.Wrappers
{
    public class DialogResult: IDialogResult
    {
        public IDialogResult.ResponseType Type { get; set; }

        public DialogResult()
        {
            // A new result stays Undefined until a dialog sets Ok.
            Type = IDialogResult.ResponseType.Undefined;
        }
    }
}
