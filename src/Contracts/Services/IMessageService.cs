/*
 * Values that one window's view model sets before another window opens, and reads back after it
 * closes. Examples are the dialog being edited, the confirmation answer and the chosen file.
 * Nothing here orders or clears them.
 */
using System.Collections.ObjectModel;
using SeltaRex.Contracts.Wrappers;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;

namespace SeltaRex.Contracts.Services
{
    /// <summary>
    /// The values the view models hand one another across windows.
    /// </summary>
    public interface IMessageService
    {
        string ScenarioName { get; set; }

        ObservableCollection<Character> Characters { get; set; }

        Dialog? CurrentDialog { get; set; }

        PossibleOutcome? CurrentPossibleOutcome { get; set; }

        string ConfirmationMessage { get; set; }

        /// <summary>
        /// NavigationService resets this to a fresh result before each confirmation dialog opens.
        /// </summary>
        IDialogResult? ConfirmationDialogResult { get; set; }

        FileType FileType { get; set; }

        IDialogResult FilePickerDialogResult { get; set; }

        FileName? FileName { get; set; }

        string CurrentSearchString { get; set; }
    }
}
