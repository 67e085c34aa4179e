/*
 * Base for the view models: a ReactiveObject with a bindable StatusText.
 */
using ReactiveUI;

namespace SeltaRex.ViewModels;
public class ViewModelBase : ReactiveObject
{
    #region Bindable Properties

    public string StatusText
    {
        get => statusText;
        set => this.RaiseAndSetIfChanged(ref statusText, value);
    }
    #endregion

    protected string statusText = string.Empty;
}
