/*
 * Headless UI tests that drive the dialog editor through its view model. Each test builds a
 * scenario with one choice moment, adds a dialog and opens the editor. It then saves or cancels
 * and reloads the scenario from disk to check what was stored. Dispatcher.UIThread.RunJobs lets
 * queued UI work, such as closing a window, finish before the asserts.
 */
using System.Linq;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.ViewModels;
using SeltaRex.Views;
using Xunit;

namespace SeltaRex.Tests
{
    public class DialogEditorTests
    {
        /// <summary>
        /// The same data service the application resolves, so Stored reads exactly what the editor
        /// saved.
        /// </summary>
        private readonly IDataService dataService = AppContainer.Resolve<IDataService>();
        private EditScenarioWindowViewModel scenarioEditor = null!;

        private EditDialogWindowViewModel OpenNewDialog()
        {
            scenarioEditor = TestApp.OpenScenarioEditor(out _);
            TestApp.AddChoiceMoment(scenarioEditor, 1, "Begin");
            scenarioEditor.SelectedChoiceNodeIndex = 0;
            scenarioEditor.AddNewDialog();
            return TestApp.OpenWindow<EditDialogWindow>().ViewModel<EditDialogWindowViewModel>();
        }

        /// <summary>
        /// Reloads from disk rather than using the in-memory scenario, so the asserts cover the
        /// JSON round trip. Single also asserts that there is exactly one choice moment.
        /// </summary>
        private ChoiceNode Stored() => dataService.LoadScenario(scenarioEditor.Scenario.Name).Scenario!.ChoiceNodes.Single();

        private static void Pick(string displayName)
        {
            var picker = TestApp.OpenWindow<FilePickerWindow>().ViewModel<FilePickerViewModel>();
            picker.SelectedFileName = picker.FilteredFileNames.Single(fileName => fileName.DisplayName == displayName);
            picker.ChooseFileCommand();
            // Runs the queued UI jobs so the picker's close and the editor's follow-up finish
            // before the caller checks the result.
            Dispatcher.UIThread.RunJobs();
        }

        [AvaloniaFact]
        public void LinesGetTheirCharactersAndAreRenumberedAfterADelete()
        {
            var editor = OpenNewDialog();
            Assert.Equal("Dialoog bewerken...", editor.WindowTitle);
            editor.DeleteSelectedDialogLine();
            Assert.Equal("Kies eerst een dialooglijn.", editor.StatusText);
            foreach (string text in new[] { "Wie is daar?", "Ik ben het.", "Kom binnen." })
            {
                editor.AddNewDialogLine();
                editor.CurrentDialogLine.Text = text;
                // The third line reuses Jan from the editor's character list instead of creating
                // him again.
                if (text == "Kom binnen.") editor.SelectedCharacter = editor.Characters.Single(character => character.FirstName == "Jan");
                else
                {
                    editor.CreateNewCharacter();
                    editor.NewCharacter.FirstName = text == "Wie is daar?" ? "Jan" : "Piet";
                    editor.AddNewCharacter();
                    if (text == "Ik ben het.")
                    {
                        editor.RemoveSelectedCharacterFromDialogLine();
                        Assert.Equal("2. Ik ben het.", editor.CurrentDialogLine.ToString());
                    }
                }
            }
            Assert.True(editor.HasDialogLineSelected);

            editor.SelectedDialogLineIndex = 1;
            editor.DeleteSelectedDialogLine();
            TestApp.Answer(yes: true);
            editor.SelectedDialogLineIndex = 0;
            editor.RemoveSelectedCharacterFromDialogLine();
            editor.RemoveSelectedCharacterFromDialogLine();
            Assert.Equal("Er is nog geen personage toegewezen aan deze dialooglijn.", editor.StatusText);
            editor.SaveAndReturnToScenarioWindow();
            Dispatcher.UIThread.RunJobs();

            Dialog dialog = Stored().Dialogs.Single();
            Assert.Equal(1, dialog.Sequence);
            Assert.Equal(new[] { "1. Wie is daar?", "2. Jan: Kom binnen." }, dialog.DialogLines.Select(line => line.ToString()));
        }

        [AvaloniaFact]
        public void MediaAreChosenThroughTheFilePickerAndSaved()
        {
            // Clears a search that another test may have left in the shared message service, so
            // the picker lists every file.
            AppContainer.Resolve<IMessageService>().CurrentSearchString = string.Empty;
            // Imports one file into each media folder before the editor opens, so every picker has
            // something to choose.
            dataService.ImportFile(FileType.AmbientAudio, TestApp.MakeFile("regen.wav"));
            dataService.ImportFile(FileType.BackgroundImage, TestApp.MakeFile("lucht.png"));
            dataService.ImportFile(FileType.Audio, TestApp.MakeFile("stap.mp3"));
            dataService.ImportFile(FileType.Image, TestApp.MakeFile("gezicht.jpg"));
            var editor = OpenNewDialog();
            editor.AddNewDialogLine();

            editor.AddAmbientSound();
            Pick("regen.wav");
            Assert.Equal("regen.wav", editor.Dialog.AmbientAudioReference!.DisplayName);
            editor.RemoveAmbientSound();
            editor.AddBackgroundImage();
            // Cancelling the background image picker sets a cancel status and leaves the reference
            // unset.
            TestApp.OpenWindow<FilePickerWindow>().ViewModel<FilePickerViewModel>().CancelFileChoosingCommand();
            Dispatcher.UIThread.RunJobs();
            Assert.Equal("Achtergrondafbeelding toevoegen geannuleerd.", editor.StatusText);
            editor.AddBackgroundImage();
            Pick("lucht.png");
            editor.AddDialogLineSound();
            Pick("stap.mp3");
            editor.AddDialogLineImage();
            Pick("gezicht.jpg");
            editor.SaveAndReturnToScenarioWindow();
            Dispatcher.UIThread.RunJobs();

            Dialog dialog = Stored().Dialogs.Single();
            // The ambient sound was picked and then removed, so nothing is stored for it.
            Assert.Null(dialog.AmbientAudioReference);
            Assert.EndsWith("BackgroundImages/lucht.png", dialog.BackgroundImageReference!.FilePath);
            Assert.Equal(("stap.mp3", "gezicht.jpg"), (dialog.DialogLines[0].AudioReference!.DisplayName, dialog.DialogLines[0].ImageReference!.DisplayName));
        }

        [AvaloniaFact]
        public void CancellingAsksFirstAndAddsNothing()
        {
            var editor = OpenNewDialog();
            editor.AddNewDialogLine();

            editor.CancelAndReturnToScenarioWindow();
            // Answering no keeps the dialog editor open.
            TestApp.Answer(yes: false);
            Assert.True(TestApp.OpenWindow<EditDialogWindow>().IsVisible);
            editor.CancelAndReturnToScenarioWindow();
            TestApp.Answer(yes: true);

            // After confirming, the new dialog is missing both from the open choice moment and
            // from the saved file.
            Assert.Empty(scenarioEditor.CurrentChoiceNode.Dialogs);
            Assert.Empty(Stored().Dialogs);
        }
    }
}
