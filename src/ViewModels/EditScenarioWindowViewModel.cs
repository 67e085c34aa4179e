/*
 * Drives the scenario editor window: it loads a scenario through IDataService, exposes the
 * selected choice moment, dialog and possible outcome for binding, and saves the whole scenario
 * back after every accepted change. Selection flows through three index properties; each one
 * resolves its index against the scenario's lists, or falls back to a blank object, and the dialog
 * and outcome indexes resolve against whatever choice moment is current. Dialogs and outcomes are
 * edited in a separate editor window, and IMessageService carries the item to edit there and the
 * result back. Adding and editing choice moments is a two-step flow: start with AddChoiceMoment or
 * EditChoiceMoment, then finish with AttemptToSaveChoiceMoment or CancelSaveChoiceMoment. User
 * messages are Dutch strings written to StatusText.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Specialized;
using Autofac.Core;
using SeltaRex.Utilities;
using SeltaRex.Models;
using SeltaRex.Wrappers;
using SeltaRex.Enums;
using SeltaRex.Contracts.Services;
using ReactiveUI;
using SeltaRex.Services;

namespace SeltaRex.ViewModels
{
    public class EditScenarioWindowViewModel : ViewModelBase
    {
        #region Private fields

        private string originalTitle = string.Empty;
        private string summary = string.Empty;
        private INavigationService navigationService;
        private IDataService dataService;
        private IMessageService messageService;
        /// <summary>
        /// Set by EditChoiceMoment and cleared on a successful save or a cancel. It tells
        /// AttemptToSaveChoiceMoment whether a node that is already in the list should be checked
        /// for duplicates and saved, or rejected as a clash.
        /// </summary>
        bool isUpdatingChoiceNode;
        /// <summary>
        /// Together with originalTitle, holds the Id and Title snapshot that CancelSaveChoiceMoment
        /// writes back onto CurrentChoiceNode.
        /// </summary>
        int originalId;
        private Scenario scenario;
        private ChoiceNode currentChoiceNode;
        private Dialog currentDialog;
        private PossibleOutcome currentPossibleOutcome;
        private bool isAddingChoiceMoment;
        private bool canEditDescription;
        private int selectedChoiceNodeIndex;
        private int selectedDialogIndex;
        private int selectedOutcomeIndex;

        #endregion

        #region Bindable properties

        public Scenario Scenario
        {
            get { return scenario; }
            set { this.RaiseAndSetIfChanged(ref scenario, value); }
        }

        public ChoiceNode CurrentChoiceNode
        {
            get { return currentChoiceNode; }
            set { this.RaiseAndSetIfChanged(ref currentChoiceNode, value); }
        }

        public Dialog CurrentDialog
        {
            get { return currentDialog; }
            set 
            {
                this.RaiseAndSetIfChanged(ref currentDialog, value);
                // Each assignment also recomputes Summary from the new dialog, so Summary follows
                // whichever of dialog or outcome was assigned last.
                Summary = value.GetSummary();
            }
        }

        public PossibleOutcome CurrentPossibleOutcome
        {
            get { return currentPossibleOutcome; }
            set 
            {
                this.RaiseAndSetIfChanged(ref currentPossibleOutcome, value);
                // Shares Summary with CurrentDialog; the later of the two assignments wins.
                Summary = value.GetSummary();
            }
        }
        public string Summary
        {
            get { return summary; }
            set { this.RaiseAndSetIfChanged(ref summary, value); }
        }

        public bool IsAddingChoiceMoment
        {
            get { return isAddingChoiceMoment; }
            set { this.RaiseAndSetIfChanged(ref isAddingChoiceMoment, value); }
        }

        public bool CanEditDescription
        {
            get { return canEditDescription; }
            set { this.RaiseAndSetIfChanged(ref canEditDescription, value); }
        }

        public int SelectedChoiceNodeIndex
        {
            get { return selectedChoiceNodeIndex; }
            set
            {
                this.RaiseAndSetIfChanged(ref selectedChoiceNodeIndex, value);
                // -1 means no selection. A valid index makes CurrentChoiceNode the very object
                // stored in Scenario.ChoiceNodes, so edits made through the binding change the
                // scenario directly. Any other index gives a detached blank node.
                if (value >= 0 && value < Scenario.ChoiceNodes.Count)
                {
                    CurrentChoiceNode = Scenario.ChoiceNodes[value];
                }
                else
                {
                    CurrentChoiceNode = new ChoiceNode();
                }

                // The description can be edited for any value except -1.
                CanEditDescription = value != -1;
            }
        }

        public int SelectedDialogIndex
        {
            get { return selectedDialogIndex; }
            set
            {
                this.RaiseAndSetIfChanged(ref selectedDialogIndex, value);
                // Resolves against CurrentChoiceNode, so a choice moment has to be current before
                // this index means anything.
                if (value >= 0 && value < CurrentChoiceNode.Dialogs.Count)
                {
                    CurrentDialog = CurrentChoiceNode.Dialogs[value];
                }
                else
                {
                    CurrentDialog = new Dialog();
                }
            }
        }

        public int SelectedOutcomeIndex
        {
            get { return selectedOutcomeIndex; }
            set
            {
                this.RaiseAndSetIfChanged(ref selectedOutcomeIndex, value);
                // Like SelectedDialogIndex, this index is relative to the current choice moment's
                // PossibleOutcomes list.
                if (value >= 0 && value < CurrentChoiceNode.PossibleOutcomes.Count)
                {
                    CurrentPossibleOutcome = CurrentChoiceNode.PossibleOutcomes[value];
                }
                else
                {
                    CurrentPossibleOutcome = new PossibleOutcome();
                }
            }
        }

        #endregion

        #region Event handlers

        private void ChoiceNodes_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion

        #region Constructor

        public EditScenarioWindowViewModel(INavigationService navigationService, IDataService dataService, IMessageService messageService)
        {
            this.navigationService = navigationService;
            this.dataService = dataService;
            this.messageService = messageService;
            // The name to open is read from IMessageService, which the main window fills in before
            // it launches this editor.
            var result = dataService.LoadScenario(messageService.ScenarioName);
            this.StatusText = result.Message;
            scenario = result.Scenario;
            Scenario = scenario;
            Scenario.PopulateCharacterCollection();
            // Publishes the scenario's character collection on the shared message service, where
            // other windows can read it.
            messageService.Characters = Scenario.Characters;
            CurrentChoiceNode = currentChoiceNode = new();
            CurrentDialog = currentDialog = new(); 
            CurrentPossibleOutcome = currentPossibleOutcome = new();
            Summary = string.Empty;

            // Scenario must be assigned before the index setters below, because they read
            // Scenario.ChoiceNodes. SelectedChoiceNodeIndex must come before the other two,
            // because they read CurrentChoiceNode.
            Scenario.ChoiceNodes.CollectionChanged += ChoiceNodes_CollectionChanged;
            // Setting -1 replaces CurrentChoiceNode with a fresh blank node and turns off
            // description editing. The next two lines do the same for the dialog and the outcome.
            SelectedChoiceNodeIndex = -1;
            SelectedDialogIndex = -1;
            SelectedOutcomeIndex = -1;
        }

        #endregion

        #region Commands

        #region Choice node editing

        /// <summary>
        /// Clearing the selection first gives a new blank node to fill in. Its blank Id and Title
        /// are then snapshotted, so a cancel restores the blank values.
        /// </summary>
        public void AddChoiceMoment()
        {
            IsAddingChoiceMoment = true;
            SelectedChoiceNodeIndex = -1;
            StoreOriginalChoiceMomentData();
        }

        /// <summary>
        /// Edits the selected node in place. Only Id and Title are snapshotted, so a cancel rolls
        /// back only those two fields.
        /// </summary>
        public void EditChoiceMoment()
        {
            if (SelectedChoiceNodeIndex != -1)
            {
                IsAddingChoiceMoment = true;
                isUpdatingChoiceNode = true;
                StoreOriginalChoiceMomentData();
                
            }
            else
            {
                StatusText = "Gelieve eerst een keuzemoment te selecteren.";
            }
        }

        public void AttemptToSaveChoiceMoment()
        {
            // Id 0 counts as "no id entered". Each rejection below also resets Id to 0, so the
            // user has to type a new id before the next attempt.
            if (CurrentChoiceNode.Id == 0)
            {
                StatusText = "Uw nieuwe keuzemoment heeft nog geen geldig Id, dit moet een geheel getal zijn.";
                CurrentChoiceNode.Id = 0;
            }
            else if (Sorter.Contains(Scenario.ChoiceNodes, CurrentChoiceNode))
            {
                if (isUpdatingChoiceNode)
                {
                    if (Sorter.HasDuplicate(Scenario.ChoiceNodes))
                    {
                        StatusText = "Er is al een keuzemoment met dit ID, kies een ander alstublieft.";
                        CurrentChoiceNode.Id = 0;
                    }
                    else
                    {
                        Scenario.ChoiceNodes = Sorter.Sort(Scenario.ChoiceNodes);
                        StatusText = "Scenario geüpdatet. ";
                        // UpdateScenario returns a message string, which is appended to the Dutch
                        // confirmation text.
                        StatusText += dataService.UpdateScenario(Scenario);
                        isUpdatingChoiceNode = false;
                        IsAddingChoiceMoment = false;
                    }
                }
                else
                {
                    StatusText = "Dit keuzemoment bestaat al, kies een ander ID.";
                    CurrentChoiceNode.Id = 0;
                }
            }
            else
            {
                // New nodes go in through Sorter.Insert and not Add. Resetting the selection
                // afterwards detaches the editor from the node that was just saved.
                Sorter.Insert(Scenario.ChoiceNodes, CurrentChoiceNode);
                SelectedChoiceNodeIndex = -1;
                IsAddingChoiceMoment = false;
                StatusText = "Keuzemoment toegevoegd. ";
                StatusText += dataService.UpdateScenario(Scenario);
            }
        }

        public void CancelSaveChoiceMoment()
        {
            IsAddingChoiceMoment = false;
            isUpdatingChoiceNode = false;
            // Writes the snapshot back onto whichever object is currently in CurrentChoiceNode,
            // either the edited list entry or the detached blank node.
            RestoreOriginalChoiceMomentData();
        }

        #endregion

        #region Dialog and possible outcome editing

        public async void AddNewDialog()
        {
            if (SelectedChoiceNodeIndex == -1)
            {
                StatusText = "Gelieve eerst een keuzemoment te selecteren...";
                
            }
            else
            {
                // The new dialog gets the next sequence number from the choice moment before the
                // editor opens.
                CurrentDialog = new Dialog();
                CurrentDialog.Sequence = CurrentChoiceNode.GetDialogSequence();
                // The message service is the handoff to the dialog editor: the item to edit goes
                // in one slot and the other slot is set to null, which tells the editor which kind
                // of item is being edited.
                messageService.CurrentDialog = CurrentDialog;
                messageService.CurrentPossibleOutcome = null;
                await navigationService.LaunchDialogEditorWindow();
                // After the editor closes, a non-null CurrentDialog is taken as accepted and gets
                // appended; null is taken as cancelled and nothing changes.
                if (messageService.CurrentDialog != null)
                {
                    CurrentChoiceNode.Dialogs.Add(messageService.CurrentDialog);
                    StatusText = "Nieuwe dialoog toegevoegd. ";
                    StatusText += dataService.UpdateScenario(Scenario);
                }
            }
        }

        public async void AddNewPossibleOutcome()
        {
            if (selectedChoiceNodeIndex == -1)
            {
                StatusText = "Kies eerst een keuzemoment waaraan u een nieuw mogelijk antwoord kan bevestigen...";
            }
            else
            {
                // This is the mirror of AddNewDialog: the dialog slot is cleared and a blank
                // outcome goes in its place.
                messageService.CurrentDialog = null;
                messageService.CurrentPossibleOutcome = new PossibleOutcome();
                await navigationService.LaunchDialogEditorWindow();
                if (messageService.CurrentPossibleOutcome != null)
                {
                    CurrentChoiceNode.PossibleOutcomes.Add(messageService.CurrentPossibleOutcome);
                    StatusText = "Nieuw mogelijk antwoord toegevoegd. ";
                    StatusText += dataService.UpdateScenario(Scenario);
                }
            }
        }

        public async void EditSelectedDialog()
        {
            if (SelectedChoiceNodeIndex == -1 || SelectedDialogIndex == -1)
            {
                StatusText = "Selecteer eerst een dialoog...";
            }
            else
            {
                messageService.CurrentDialog = CurrentDialog;
                messageService.CurrentPossibleOutcome = null;
                await navigationService.LaunchDialogEditorWindow();
                if (messageService.CurrentDialog != null)
                {
                    // The editor may hand back a different instance, so the result is also written
                    // into the list at the selected position rather than assumed to be the same
                    // object.
                    CurrentDialog = messageService.CurrentDialog;
                    CurrentChoiceNode.Dialogs[SelectedDialogIndex] = CurrentDialog;
                    StatusText = "Dialoog geüpdatet. ";
                    StatusText += dataService.UpdateScenario(Scenario);
                }
                else
                {
                    StatusText = "Dialoog bewerken geannuleerd.";
                }
                
            }
        }

        public async void EditSelectedPossibleOutcome()
        {
            if (SelectedOutcomeIndex == -1)
            {
                StatusText = "Kies eerst een mogelijk antwoord voor het bewerken...";
            }
            else
            {
                messageService.CurrentPossibleOutcome = CurrentPossibleOutcome;
                messageService.CurrentDialog = null;
                await navigationService.LaunchDialogEditorWindow();
                if (messageService.CurrentPossibleOutcome != null)
                {
                    // Stored back by index for the same reason as in EditSelectedDialog.
                    CurrentPossibleOutcome = messageService.CurrentPossibleOutcome;
                    CurrentChoiceNode.PossibleOutcomes[SelectedOutcomeIndex] = CurrentPossibleOutcome;
                    StatusText = "Mogelijk antwoord geüpdatet. ";
                    StatusText += dataService.UpdateScenario(Scenario);
                }
                else
                {
                    StatusText = "Mogelijk antwoord bewerken geannuleerd.";
                }
            }
        }


        #endregion

        #region Updaters and deleters

        /// <summary>
        /// Nothing is copied from CurrentChoiceNode before saving. Whatever the bindings have
        /// already written into the node object is what gets persisted along with the rest of the
        /// scenario.
        /// </summary>
        public void UpdateDescription()
        {
            if (CurrentChoiceNode == null)
            {
                StatusText = "Geen keuzemoment geselecteerd.";
            }
            else
            {
                StatusText = dataService.UpdateScenario(Scenario);
            }
        }

        public void DeleteSelectedChoiceNode()
        {
            if (SelectedChoiceNodeIndex == -1)
            {
                StatusText = "Geen keuzemoment geselecteerd, gelieve er eentje uit de lijst te kiezen.";
            }
            else
            {
                messageService.ConfirmationMessage = $"Bent u zeker dat u keuzemoment " +
                                                     $"{Scenario.ChoiceNodes[SelectedChoiceNodeIndex]} " +
                                                     $"wilt verwijderen?";

                // The continuation runs on the captured UI synchronization context, so the
                // collection change and the StatusText update happen on the UI thread.
                // SelectedChoiceNodeIndex is read again inside the continuation, after the
                // confirmation dialog has closed.
                navigationService.ShowConfirmationDialog(ParentWindow.ScenarioEditorWindow).ContinueWith((task) =>
                {
                    if (messageService.ConfirmationDialogResult != null &&
                        messageService.ConfirmationDialogResult.Type == Contracts.Wrappers.IDialogResult.ResponseType.Ok)
                    {
                        Scenario.ChoiceNodes.Remove(Scenario.ChoiceNodes[SelectedChoiceNodeIndex]);
                        StatusText = dataService.UpdateScenario(Scenario);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public async void DeleteSelectedDialog()
        {
            if (SelectedDialogIndex == -1)
            {
                StatusText = "Geen dialoog geselecteerd, gelieve er eentje uit de lijst te kiezen.";
            }
            else
            {
                messageService.ConfirmationMessage = $"Bent u zeker dat u dialoog " +
                                                     $"\"{CurrentChoiceNode.Dialogs[SelectedDialogIndex]}\" " +
                                                     $"wilt verwijderen?";
                // The confirmation dialog reports its answer through ConfirmationDialogResult on
                // the message service. Deletion goes ahead only on an Ok response; a null result
                // counts as cancel.
                await navigationService.ShowConfirmationDialog(ParentWindow.ScenarioEditorWindow);
                if (messageService.ConfirmationDialogResult != null &&
                    messageService.ConfirmationDialogResult.Type == Contracts.Wrappers.IDialogResult.ResponseType.Ok)
                {
                    CurrentChoiceNode.Dialogs.RemoveAt(SelectedDialogIndex);
                    
                    // Renumbers the remaining dialogs from 1 so there are no gaps. For example, if
                    // sequences are 1, 2, 3 and the second dialog is deleted, the two that remain
                    // become 1 and 2.
                    for (int i = 0; i < CurrentChoiceNode.Dialogs.Count; i++)
                    {
                        CurrentChoiceNode.Dialogs[i].Sequence = i + 1;
                    }
                    Sorter.Refresh(CurrentChoiceNode.Dialogs);
                    
                    StatusText = dataService.UpdateScenario(Scenario);
                }
                else StatusText = "Dialoog verwijderen geannuleerd.";
                
            }
        }

        public async void DeleteSelectedPossibleOutcome()
        {
            if (SelectedOutcomeIndex == -1)
            {
                StatusText = "Gelieve eerst een mogelijk antwoord te selecteren.";
            }
            else
            {
                messageService.ConfirmationMessage = $"Bent u zeker dat u mogelijk antwoord " +
                                                     $"{CurrentChoiceNode.PossibleOutcomes[SelectedOutcomeIndex]} " +
                                                     $"wilt verwijderen?";
                await navigationService.ShowConfirmationDialog(ParentWindow.ScenarioEditorWindow);
                if (messageService.ConfirmationDialogResult != null &&
                    messageService.ConfirmationDialogResult.Type == Contracts.Wrappers.IDialogResult.ResponseType.Ok)
                {
                    // Outcomes carry no sequence, so no renumbering is needed after removal.
                    CurrentChoiceNode.PossibleOutcomes.RemoveAt(SelectedOutcomeIndex);
                    Sorter.Refresh(CurrentChoiceNode.PossibleOutcomes);
                    
                    StatusText = dataService.UpdateScenario(Scenario);
                }
                else StatusText = "Mogelijk antwoord verwijderen geannuleerd.";
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Called at the start of an add or edit, after CurrentChoiceNode already points at the
        /// node that will be changed.
        /// </summary>
        private void StoreOriginalChoiceMomentData()
        {
            originalTitle = CurrentChoiceNode.Title;
            originalId = CurrentChoiceNode.Id;
        }

        private void RestoreOriginalChoiceMomentData()
        {
            CurrentChoiceNode.Id = originalId;
            CurrentChoiceNode.Title = originalTitle;
        }

        #endregion
    }
}
