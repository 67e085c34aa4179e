/*
 * Tests the file picker view model directly, without opening its window. A DialogAnswers object
 * supplies the path that the import file dialog returns. Each test prefixes its file names with a
 * fresh random tag, so files that other runs left in the shared media folders don't match its
 * searches.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia.Headless.XUnit;
using SeltaRex.Constants;
using SeltaRex.Contracts.Services;
using SeltaRex.Contracts.Wrappers;
using SeltaRex.Enums;
using SeltaRex.ViewModels;
using SeltaRex.Wrappers;
using Xunit;

namespace SeltaRex.Tests
{
    public class FilePickerTests
    {
        private readonly DialogAnswers answers = new DialogAnswers();
        private readonly IDataService dataService = AppContainer.Resolve<IDataService>();
        private readonly IMessageService messageService = AppContainer.Resolve<IMessageService>();
        /// <summary>
        /// Eight hex characters of a new GUID, enough to tell this test's files from older ones in
        /// the same folders.
        /// </summary>
        private readonly string unique = Guid.NewGuid().ToString("N")[..8];

        private FilePickerViewModel OpenPicker(FileType fileType)
        {
            messageService.FileType = fileType;
            // Clears any search left by another test, since the message service is shared.
            messageService.CurrentSearchString = string.Empty;
            return new FilePickerViewModel(answers, dataService, messageService);
        }

        [AvaloniaFact]
        public void ThePickerListsSearchesPreviewsAndHandsBackTheChoice()
        {
            FileName red = dataService.ImportFile(FileType.Image, TestApp.MakeFile(unique + "Rood.png"))!;
            dataService.ImportFile(FileType.Image, TestApp.MakeFile(unique + "blauw.png"));
            var picker = OpenPicker(FileType.Image);
            Assert.Equal(("Afbeelding kiezen", true, false), (picker.PickerTitleLabel, picker.IsPickingAnImage, picker.IsPickingAnAudioFile));
            Assert.Contains(red, picker.FilteredFileNames);

            // The upper-cased search still finds only Rood.png and not blauw.png, so matching
            // ignores case.
            picker.SearchString = (unique + "ROOD").ToUpperInvariant();
            Assert.Equal(new[] { red }, picker.FilteredFileNames);
            picker.ClearSearchFieldCommand();
            Assert.Equal(picker.ImportedFileNames, picker.FilteredFileNames);

            picker.SelectedFileName = red;
            // Selecting an image fills only the image preview path.
            Assert.Equal((red.FilePath, null), (picker.SelectedImageFileName, picker.SelectedAudioFileName));
            picker.ChooseFileCommand();
            Assert.Equal(red, messageService.FileName);
            Assert.Equal(IDialogResult.ResponseType.Ok, messageService.FilePickerDialogResult.Type);
            // Cancelling a new picker resets the shared FileName to null.
            OpenPicker(FileType.Image).CancelFileChoosingCommand();
            Assert.Null(messageService.FileName);
        }

        [AvaloniaFact]
        public void ImportCopiesTheChosenFileOnceAndCancelChangesNothing()
        {
            var picker = OpenPicker(FileType.Audio);
            Assert.Equal(("Geluid kiezen", true), (picker.PickerTitleLabel, picker.IsPickingAnAudioFile));
            answers.Answer = TestApp.MakeFile(unique + ".wav");

            picker.ImportNewFileCommand();
            Assert.Equal("Importeren geslaagd.", picker.StatusText);
            FileName imported = picker.FilteredFileNames.Single(fileName => fileName.DisplayName == unique + ".wav");
            // The copy lands in the Sounds folder under its own name.
            Assert.Equal(Path.Combine(Paths.GetDirectoryWithFileType(FileType.Audio), unique + ".wav"), imported.FilePath);
            Assert.True(File.Exists(imported.FilePath));
            // Importing the same file again is refused, with a status text.
            picker.ImportNewFileCommand();
            Assert.Equal("Bestand is reeds geïmporteerd.", picker.StatusText);
            int listed = picker.FilteredFileNames.Count;
            answers.Answer = string.Empty;
            // An empty answer, as a cancelled dialog gives, adds nothing and leaves the last
            // status unchanged.
            picker.ImportNewFileCommand();
            Assert.Equal((listed, "Bestand is reeds geïmporteerd."), (picker.FilteredFileNames.Count, picker.StatusText));

            picker.SelectedFileName = imported;
            Assert.Equal(imported.FilePath, picker.SelectedAudioFileName);
        }
    }
}
