/*
 * Shows the confirmation question held by the message service and writes the user's answer back to
 * that service. Confirm stores a result of type Ok and Cancel stores a default result; both then
 * ask navigation to close the dialog.
 */
using SeltaRex.Contracts.Services;
using SeltaRex.Wrappers;
using System;

namespace SeltaRex.ViewModels
{
    public class ConfirmationDialogViewModel : ViewModelBase
    {
        private IMessageService messageService;
        private INavigationService navigationService;
        public string ConfirmingQuestion { get; set; }

        public ConfirmationDialogViewModel(IMessageService messageService, INavigationService navigationService)
        {
            this.messageService = messageService;
            this.navigationService = navigationService;
            // The question is read once here, so later changes to ConfirmationMessage do not reach
            // this dialog.
            ConfirmingQuestion = messageService.ConfirmationMessage;
        }

        public void Confirm()
        {
            messageService.ConfirmationDialogResult = new DialogResult() { Type = Contracts.Wrappers.IDialogResult.ResponseType.Ok };
            navigationService.CloseConfirmationDialog();
        }

        public void Cancel()
        {
            // Unlike Confirm, no Type is set here.
            messageService.ConfirmationDialogResult = new DialogResult();
            navigationService.CloseConfirmationDialog();
        }
    }
}
