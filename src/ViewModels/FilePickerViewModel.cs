/*
 * Backs a file chooser for one file type, which is taken from IMessageService at construction. It
 * loads the known file names of that type, filters them live by a case-insensitive search string,
 * and tracks whether an image or an audio file is being picked so the matching preview path is
 * set. The chosen file and an Ok result go back to the caller through the message service, and
 * then the picker closes. Importing adds a new file through IDataService, keeps the lists sorted,
 * and resets the filter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using SeltaRex.Models;
using SeltaRex.Wrappers;
using SeltaRex.Enums;
using SeltaRex.Contracts.Services;
using SeltaRex.Utilities;
using SeltaRex.Converters;
using ReactiveUI;
using SeltaRex.Constants;
using Autofac.Core;
using Autofac;

namespace SeltaRex.ViewModels
{
    public class FilePickerViewModel : ViewModelBase 
    {
        #region Private fields

        /// <summary>
        /// Copied once from the message service in the constructor and used later for importing and
        /// for the title label.
        /// </summary>
        private FileType fileType;

        private INavigationService navigationService;
        private IDataService dataService;
        private IMessageService messageService;

        private ObservableCollection<FileName> importedFileNames = new();
        /// <summary>
        /// The filtered list is changed in place rather than replaced, so bindings to this
        /// collection instance stay valid.
        /// </summary>
        private ObservableCollection<FileName> filteredFileNames = new();

        private FileName selectedFileName;
        /// <summary>
        /// ConfigureFilePicker overwrites this starting value with the last search string stored on
        /// the message service.
        /// </summary>
        private string searchString = "foobar";
        private string selectedImageFileName;
        private string selectedAudioFileName;
        private string pickerTitleLabel = string.Empty;
        private bool hasFileNameSelected;
        bool isPickingAnImage;
        bool isPickingAnAudioFile;

        #endregion

        #region Bindable properties

        public ObservableCollection<FileName> ImportedFileNames
        {
            get => importedFileNames;
            set => this.RaiseAndSetIfChanged(ref importedFileNames, value);
        }

        public ObservableCollection<FileName> FilteredFileNames
        {
            get => filteredFileNames;
            set => this.RaiseAndSetIfChanged(ref filteredFileNames, value);
        } 

        public string SearchString
        {
            get { return searchString; }
            set
            {
                this.RaiseAndSetIfChanged(ref searchString, value);
                // Storing the string on the message service means the next picker opens with the
                // same filter.
                messageService.CurrentSearchString = value;
                FilteredFileNames.Clear();
                // An empty string shows every imported name. Otherwise matching is a lowercase
                // substring test; for example, "TRE" matches the display name "Street".
                if (value == string.Empty)
                {
                    foreach (var fileName in ImportedFileNames)
                    {
                        FilteredFileNames.Add(fileName);
                    }
                }
                else
                {
                    foreach (var fileName in ImportedFileNames)
                    {
                        if (fileName.DisplayName.ToLower().Contains(value.ToLower()))
                        {
                            FilteredFileNames.Add(fileName);
                        }
                    }
                }


            }
        }

        public FileName SelectedFileName
        {
            get { return selectedFileName; }
            set
            {
                // Both preview paths are cleared on every change, and then only the one matching
                // the picking mode is filled. This way a stale preview of the other type never
                // stays visible.
                HasFileNameSelected = value != null;
                this.RaiseAndSetIfChanged(ref selectedFileName, value);
                SelectedAudioFileName = null;
                SelectedImageFileName = null;
                if (value != null)
                {
                    if (IsPickingAnAudioFile) SelectedAudioFileName = value.FilePath;
                    else if (IsPickingAnImage) SelectedImageFileName = value.FilePath;
                }
            }
        }
        public string SelectedImageFileName
        {
            get { return selectedImageFileName; }
            set { this.RaiseAndSetIfChanged(ref selectedImageFileName, value); }
        }
        public string SelectedAudioFileName
        {
            get { return selectedAudioFileName; }
            set { this.RaiseAndSetIfChanged(ref selectedAudioFileName, value); }
        }

        public string PickerTitleLabel
        {
            get { return pickerTitleLabel; }
            set { this.RaiseAndSetIfChanged(ref pickerTitleLabel, value); }
        }

        public bool HasFileNameSelected
        {
            get { return hasFileNameSelected; }
            set { this.RaiseAndSetIfChanged(ref hasFileNameSelected, value); }
        }

        public bool IsPickingAnImage
        {
            get { return isPickingAnImage; }
            set { this.RaiseAndSetIfChanged(ref isPickingAnImage, value); }
        }
        public bool IsPickingAnAudioFile
        {
            get { return isPickingAnAudioFile; }
            set { this.RaiseAndSetIfChanged(ref isPickingAnAudioFile, value); }
        }

        #endregion

        #region Constructor

        public FilePickerViewModel(INavigationService navigationService, IDataService dataService, IMessageService messageService)
        {
            this.navigationService = navigationService;
            this.dataService = dataService;
            this.messageService = messageService;
            this.fileType = messageService.FileType;
            ConfigureFilePicker();
        }

        #endregion

        #region Public methods

        public void ConfigureFilePicker()
        {
            // ImportedFileNames has to be filled before SearchString is assigned, because the
            // SearchString setter builds the filtered list from it.
            PickerTitleLabel = FileTypeConverter.Convert(fileType);
            dataService.GetAllFilePaths(ImportedFileNames, fileType);
            SearchString = messageService.CurrentSearchString;
            // Image and background image both count as images, and audio and ambient audio both
            // count as audio. Any other file type turns off both preview modes.
            switch (messageService.FileType)
            {
                case FileType.Image:
                case FileType.BackgroundImage: IsPickingAnImage = true; break;
                case FileType.Audio:
                case FileType.AmbientAudio: IsPickingAnAudioFile = true; break;
                default: IsPickingAnAudioFile = IsPickingAnImage = false; break;
            }
        }

        #endregion

        #region Commands

        public void ChooseFileCommand()
        {
            // The caller reads FileName and FilePickerDialogResult from the message service once
            // the picker has closed.
            messageService.FileName = SelectedFileName;
            messageService.FilePickerDialogResult = new DialogResult()
            {
                Type = Contracts.Wrappers.IDialogResult.ResponseType.Ok
            };
            navigationService.CloseFilePicker();
        }

        public void CancelFileChoosingCommand()
        {
            // Cancelling only clears FileName; it does not write a dialog result.
            messageService.FileName = null;
            navigationService.CloseFilePicker();
        }

        public void ClearSearchFieldCommand()
        {
            SearchString = string.Empty;
        }

        public async void ImportNewFileCommand()
        {
            string result = await navigationService.ShowImportFileDialog(fileType);
            // A null or empty path means the import dialog was dismissed.
            if (string.IsNullOrEmpty(result)) return;
            FileName fileName = dataService.ImportFile(fileType, result);
            // The lookup uses FileName's own equality. A null return from ImportFile counts as a
            // failed import.
            if (fileName != null && (!ImportedFileNames.Contains(fileName)))
            {
                ImportedFileNames.Add(fileName);
                Sorter.Sort(ImportedFileNames);
                // Clearing the search rebuilds FilteredFileNames from the freshly sorted imported
                // list, so the new file is shown.
                SearchString = string.Empty;
                Sorter.Sort(FilteredFileNames);
                StatusText = "Importeren geslaagd.";
            }
            else if (fileName != null && ImportedFileNames.Contains(fileName))
            {
                StatusText = "Bestand is reeds geïmporteerd.";
            }
            else
            {
                StatusText = "Importeren van bestand is niet gelukt.";
            }
        }

        #endregion
    }
}
