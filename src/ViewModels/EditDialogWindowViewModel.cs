using System;
using System.Collections.ObjectModel;
using ReactiveUI;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;
using SeltaRex.Contracts.Wrappers;

namespace SeltaRex.ViewModels;

public class EditDialogWindowViewModel : ViewModelBase
{
    #region BackingFields
    private INavigationService navigationService;
    private IDataService dataService;
    private IMessageService messageService;
    private Dialog dialog = new Dialog();
    private int selectedDialogLineIndex;
    private bool hasDialogLineSelected;
    private DialogLine currentDialogLine = new DialogLine();
    private ObservableCollection<Character> characters = new ObservableCollection<Character>();
    private bool isAddingCharacter;
    private bool isPossibleOutcomeDialog;
    private string possibleOutcomeDescription = string.Empty;
    private string windowTitle;
    private int dialogSequence;
    private Character newCharacter = new Character();
    private Character selectedCharacter;
    #endregion
    #region Properties
    public Dialog Dialog
    {
        get => dialog;
        set => this.RaiseAndSetIfChanged(ref dialog, value);
    }

    public int SelectedDialogLineIndex
    {
        get => selectedDialogLineIndex;
        set
        {
            // Als er geen dialooglijn geselecteerd is, mag de delete button niet zichtbaar zijn.
            if (value == -1)
            {
                HasDialogLineSelected = false;
            }
            else
            {
                HasDialogLineSelected = true;
            }
            // Set the property equal to current dialog line, then update properties for showing dialog line on screen.
            this.RaiseAndSetIfChanged(ref selectedDialogLineIndex, value);
            // Out-of-range indexes (including -1) leave CurrentDialogLine on whatever line it held
            // before, so only the selection flag changes.
            if ((value >= 0) && (value < Dialog.DialogLines.Count))
            {
                CurrentDialogLine = Dialog.DialogLines[selectedDialogLineIndex];
                // Voeg het personage van de dialooglijn (als het niet de dummy character is) aan de characters-lijst toe, indien al nog niet toegevoegd.
                if (!CurrentDialogLine.Character.IsDummyCharacter() && !Characters.Contains(CurrentDialogLine.Character))
                {
                    Characters.Add(CurrentDialogLine.Character);
                }
                // Als er het dummy character voor is toegewezen, moet er geen personage aangeduid zijn in de dropdown.
                if (CurrentDialogLine.Character.IsDummyCharacter())
                {
                    // Setting null only clears the dropdown; the SelectedCharacter setter writes
                    // to the dialog line only for non-null values, so the line keeps its dummy
                    // character.
                    SelectedCharacter = null;
                }
                else
                {
                    // This goes through the SelectedCharacter setter, which assigns the same
                    // character back to the line and updates StatusText.
                    SelectedCharacter = CurrentDialogLine.Character;
                }
            }
        }
    }

    public DialogLine CurrentDialogLine
    {
        get => currentDialogLine;
        set => this.RaiseAndSetIfChanged(ref currentDialogLine, value);
    }

    public bool HasDialogLineSelected
    {
        get => hasDialogLineSelected;
        set => this.RaiseAndSetIfChanged(ref hasDialogLineSelected, value);
    }

    public ObservableCollection<Character> Characters
    {
        get => characters;
        set => this.RaiseAndSetIfChanged(ref characters, value);
    }

    public bool IsAddingCharacter
    {
        get => isAddingCharacter;
        set => this.RaiseAndSetIfChanged(ref isAddingCharacter, value);
    }

    public bool IsPossibleOutcomeDialog
    {
        get => isPossibleOutcomeDialog;
        set
        {
            // WindowTitle is set before the flag itself, so both notifications fire even when the
            // flag keeps its value.
            if (value)
            {
                WindowTitle = "Mogelijk antwoord bewerken...";
            }
            else
            {
                WindowTitle = "Dialoog bewerken...";
            }
            this.RaiseAndSetIfChanged(ref isPossibleOutcomeDialog, value);
        }
    }

    /// <summary>
    /// De omschrijving die het mogelijk antwoord heeft. Enkel toegankelijk en zichtbaar wanneer er effectief een mogelijk antwoord in de dialooglijnen-editor wordt geopend.
    /// </summary>
    public string PossibleOutcomeDescription
    {
        get => possibleOutcomeDescription;
        set
        {
            this.RaiseAndSetIfChanged(ref possibleOutcomeDescription, value);
            // Edits are written straight through to the shared possible outcome, so the caller
            // sees them even before saving. Null values are not propagated.
            if (messageService.CurrentPossibleOutcome != null && value != null)
            {
                messageService.CurrentPossibleOutcome.Description = value;
            }
        }
    }

    public string WindowTitle
    {
        get => windowTitle;
        set => this.RaiseAndSetIfChanged(ref windowTitle, value);
    }

    public int DialogSequence
    {
        get => dialogSequence;
        set => this.RaiseAndSetIfChanged(ref dialogSequence, value);
    }

    // Property voor het aanmaken van een nieuw personage.
    public Character NewCharacter
    {
        get => newCharacter;
        set => this.RaiseAndSetIfChanged(ref newCharacter, value);
    }

    // Property voor het bewerken van een huidige dialooglijn: we halen de info op van het personage van deze dialooglijn.
    public Character SelectedCharacter
    {
        get => selectedCharacter;
        set
        {
            this.RaiseAndSetIfChanged(ref selectedCharacter, value);
            // Indien we een personage willen veranderen van de dialooglijn, en dus ook niet in de editor van een characters zitten...
            if (value != null)
            {
                CurrentDialogLine.Character = value;
                StatusText = $"Personage {value.FirstName} toegevoegd aan dialooglijn {CurrentDialogLine.Sequence}.";
            }
        }
    }
    #endregion
    #region Constructor
    public EditDialogWindowViewModel(INavigationService navigationService, IMessageService messageService, IDataService dataService)
    {
        this.navigationService = navigationService;
        this.dataService = dataService;
        this.messageService = messageService;
        // Titel toevoegen aan dit window.
        WindowTitle = windowTitle = "Als u dit ziet, is er iets kapot :).";
        // A dialog takes precedence over a possible outcome. If neither is set, the empty Dialog
        // and the placeholder title stay.
        if (messageService.CurrentDialog != null)
        {
            // De huidige dialoog is deze die willen bewerken.
            Dialog = messageService.CurrentDialog;
            DialogSequence = Dialog.Sequence;
            IsPossibleOutcomeDialog = false;
        }
        else if (messageService.CurrentPossibleOutcome != null)
        {
            // Er is geklikt op het vraagteken-icoontje van een mogelijk antwoord. 
            Dialog = messageService.CurrentPossibleOutcome.Dialog;
            DialogSequence = messageService.CurrentPossibleOutcome.NextChoiceNodeId;
            // messageService must already be assigned here, because the setter reads
            // CurrentPossibleOutcome.
            PossibleOutcomeDescription = messageService.CurrentPossibleOutcome.Description;
            IsPossibleOutcomeDialog = true;
        }
        // We selecteren standaardwaarde in dialooglijnen-dropdown, zodat dialooglijn veld leeg komt te staan.
        SelectedDialogLineIndex = -1;
        // De characters-lijst is niet bijgewerkt met de nieuwe characters die crées werden in de contextdependent characters_editor, dus doen we dat nu hier, met de lijst die we al hadden aangevuld.
        Characters = messageService.Characters;
        StatusText = "Welkom in de dialoogeditor...";
    }
    #endregion
    #region Methods
    public void SaveAndReturnToScenarioWindow()
    {
        if (isPossibleOutcomeDialog)
        {
            // A new PossibleOutcome object replaces the one in messageService; DialogSequence is
            // stored as NextChoiceNodeId rather than as a dialog Sequence.
            var outcome = new PossibleOutcome();
            outcome.NextChoiceNodeId = DialogSequence;
            outcome.Dialog = Dialog;
            outcome.Description = PossibleOutcomeDescription;
            // Nieuwe dialoog opgeslagen in messages_middleware: anders is het niet gepersisteerd.
            messageService.CurrentPossibleOutcome = outcome;
        }
        else
        {
            Dialog.Sequence = DialogSequence;
            // Nieuwe dialoog opgeslagen in messages_middleware: anders is het niet gepersisteerd.
            messageService.CurrentDialog = Dialog;
        }
        navigationService.CloseDialogEditorWindow();
    }

    public async void CancelAndReturnToScenarioWindow()
    {
        messageService.ConfirmationMessage = "Bent u zeker dat u de dialoog-editor wil afsluiten?\nNiet-opgeslagen data gaat verloren...";
        // We zijn kwaad dat WindowManager geen ShowWindowDialog kan aanroepen, vanuit een andere VM dan MainWindowVM...
        await navigationService.ShowConfirmationDialog(ParentWindow.DialogEditorWindow);
        // Indien er geklikt werd op Ok in de bevestigingsdialoog...
        if (messageService.ConfirmationDialogResult != null && messageService.ConfirmationDialogResult.Type == IDialogResult.ResponseType.Ok)
        {
            // De huidige dialoog en het huidige mogelijk antwoord worden leeggemaakt: dit is dus een cancellatie van de dialoog.
            messageService.CurrentDialog = null;
            messageService.CurrentPossibleOutcome = null;
            navigationService.CloseDialogEditorWindow();
        }
    }

    public void AddNewDialogLine()
    {
        // Nieuwe dialooglijn toevoegen aan de huidge dialoog.
        CurrentDialogLine = new DialogLine();
        // Volgnummer instellen op het volgende nummer, afhankelijk van het aantal dialooglijnen.
        CurrentDialogLine.Sequence = Dialog.GetDialogLineSequence();
        Dialog.DialogLines.Add(CurrentDialogLine);
        // De geselecteerde dialooglijn is nu de laatst toegevoegde.
        SelectedDialogLineIndex = CurrentDialogLine.Sequence - 1;
    }

    public async void DeleteSelectedDialogLine()
    {
        // Wanneer er geen dialooglijn in de lijst geselecteerd is, kan deze niet verwijder worden.
        if (SelectedDialogLineIndex == -1)
        {
            StatusText = "Kies eerst een dialooglijn.";
        }
        else
        {
            // Eerst sturen we een bevestiging naar de gebruiker.
            var messageLineToDelete = CurrentDialogLine.ToString();
            messageService.ConfirmationMessage = "Bent u zeker dat u dialooglijn \"" + messageLineToDelete + "\" wilt verwijderen?";
            // We zijn kwaad dat WindowManager geen ShowWindowDialog kan aanroepen, vanuit een andere VM dan MainWindowVM...
            await navigationService.ShowConfirmationDialog(ParentWindow.DialogEditorWindow);
            // Indine er geklikt werd op Ok in de bevestigingsdialoog...
            if (messageService.ConfirmationDialogResult != null)
            {
                if (messageService.ConfirmationDialogResult.Type == IDialogResult.ResponseType.Ok)
                {
                    Dialog.DialogLines.RemoveAt(SelectedDialogLineIndex);
                    // Update the sequence (details: we start at 0)
                    for (int elementIndex = 0; elementIndex < Dialog.DialogLines.Count; elementIndex++)
                    {
                        // Renumbering keeps Sequence equal to position + 1, which AddNewDialogLine
                        // relies on. Deleting the 2nd of 4 lines leaves Sequences 1, 2, 3.
                        Dialog.DialogLines[elementIndex].Sequence = (elementIndex + 1);
                    }
                    StatusText = "Dialooglijn verwijderd en eventuele volgende dialooglijnen hernummerd.";
                }
                else
                {
                    StatusText = "Verwijderen dialooglijn geannuleerd.";
                }
            }
        }
    }

    public async void AddAmbientSound()
    {
        messageService.FileType = FileType.AmbientAudio;
        // The result is reset before the picker opens, so an Ok left over from an earlier picker
        // is not mistaken for this one.
        messageService.FilePickerDialogResult = new DialogResult();
        await navigationService.ShowFilePicker();
        if (messageService.FilePickerDialogResult.Type == IDialogResult.ResponseType.Ok && messageService.FileName != null)
        {
            FileName file = messageService.FileName;
            // ImportFile reads FileType from messageService after the picker closes, so the type
            // set above must still be in place.
            var audioReference = dataService.ImportFile(messageService.FileType, file.FilePath);
            Dialog.AmbientAudioReference = audioReference;
        }
        else
        {
            StatusText = "Achtergrondgeluid toevoegen geannuleerd.";
        }
    }

    public async void AddDialogLineSound()
    {
        messageService.FileType = FileType.Audio;
        messageService.FilePickerDialogResult = new DialogResult();
        await navigationService.ShowFilePicker();
        if (messageService.FilePickerDialogResult.Type == IDialogResult.ResponseType.Ok && messageService.FileName != null)
        {
            FileName file = messageService.FileName;
            var audioReference = dataService.ImportFile(messageService.FileType, file.FilePath);
            CurrentDialogLine.AudioReference = audioReference;
        }
    }

    public void RemoveAmbientSound()
    {
        Dialog.AmbientAudioReference = null;
    }

    public void RemoveDialogLineSound()
    {
        CurrentDialogLine.AudioReference = null;
    }

    public async void AddBackgroundImage()
    {
        messageService.FileType = FileType.BackgroundImage;
        messageService.FilePickerDialogResult = new DialogResult();
        // FileName is cleared so a path picked earlier cannot be imported when the picker returns
        // without a new one.
        messageService.FileName = null;
        await navigationService.ShowFilePicker();
        if (messageService.FilePickerDialogResult.Type == IDialogResult.ResponseType.Ok && messageService.FileName != null)
        {
            FileName file = messageService.FileName;
            var imageReference = dataService.ImportFile(messageService.FileType, file.FilePath);
            Dialog.BackgroundImageReference = imageReference;
        }
        else
        {
            StatusText = "Achtergrondafbeelding toevoegen geannuleerd.";
        }
    }

    public async void AddDialogLineImage()
    {
        messageService.FileType = FileType.Image;
        messageService.FilePickerDialogResult = new DialogResult();
        messageService.FileName = null;
        await navigationService.ShowFilePicker();
        if (messageService.FilePickerDialogResult.Type == IDialogResult.ResponseType.Ok && messageService.FileName != null)
        {
            FileName file = messageService.FileName;
            var imageReference = dataService.ImportFile(messageService.FileType, file.FilePath);
            CurrentDialogLine.ImageReference = imageReference;
            StatusText = "Afbeelding " + file.DisplayName + " geïmporteerd.";
        }
        else
        {
            StatusText = "Afbeelding toevoegen aan dialooglijn geannuleerd.";
        }
    }

    public void RemoveBackgroundImage()
    {
        Dialog.BackgroundImageReference = null;
    }

    public void RemoveDialogLineImage()
    {
        CurrentDialogLine.ImageReference = null;
    }

    public void CreateNewCharacter()
    {
        // Personage editor wordt zichtbaar in dialoog: kan nodig zijn in dialoogzinnen mogelijke uitkomsten te sturen.
        IsAddingCharacter = true;
        // A fresh instance keeps input from an earlier, abandoned creation from carrying over.
        NewCharacter = new Character();
    }

    public void AddNewCharacter()
    {
        CurrentDialogLine.Character = NewCharacter;
        // The character is added to Characters before it is selected, so the dropdown can find it.
        Characters.Add(NewCharacter);
        SelectedCharacter = NewCharacter;
        FinishedCreatingCharacter();
    }

    public void FinishedCreatingCharacter()
    {
        IsAddingCharacter = false;
    }

    public void RemoveSelectedCharacterFromDialogLine()
    {
        // We moeten een dialooglijn geselecteerd hebben...
        if (SelectedDialogLineIndex >= 0)
        {
            // Er moet wel nog een personage aan de dialooglijn hangen die we jammer genoeg willen verwijderen....
            if (SelectedCharacter != null)
            {
                SelectedCharacter = null;
                // SelectedCharacter = null does not touch the line, so the character is replaced
                // here explicitly. A new Character is used instead of null so later reads such as
                // IsDummyCharacter() still have an object.
                CurrentDialogLine.Character = new Character();
                StatusText = "Personage verwijderd van de geselecteerde dialooglijn.";
            }
            else
            {
                StatusText = "Er is nog geen personage toegewezen aan deze dialooglijn.";
            }
        }
        else
        {
            StatusText = "Gelieve eerst een dialooglijn te selecteren.";
        }
    }
    #endregion
}
