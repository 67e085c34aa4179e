/*
 * In-memory store behind IMessageService. Every property is a plain auto-property with no change
 * notification, so a view model sees a change only when it reads the property again. Strings start
 * empty, and FilePickerDialogResult starts as a fresh result rather than null.
 */
using System.Collections.ObjectModel;
using SeltaRex.Contracts.Services;
using SeltaRex.Contracts.Wrappers;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;

namespace SeltaRex.Services
{
    public class MessageService : IMessageService
    {
        public string ScenarioName { get; set; } = string.Empty;

        public ObservableCollection<Character> Characters { get; set; } = new ObservableCollection<Character>();

        public Dialog? CurrentDialog { get; set; }

        public PossibleOutcome? CurrentPossibleOutcome { get; set; }

        public string ConfirmationMessage { get; set; } = string.Empty;

        public IDialogResult? ConfirmationDialogResult { get; set; }

        public FileType FileType { get; set; }

        public IDialogResult FilePickerDialogResult { get; set; } = new DialogResult();

        public FileName? FileName { get; set; }

        public string CurrentSearchString { get; set; } = string.Empty;
    }
}
