/*
 * Checks IDataService against the temporary home. The tests cover a full round trip through
 * UpdateScenario and LoadScenario, loading a missing or broken file, importing media, and
 * Scenario.PopulateCharacterCollection. These are plain facts that need no UI thread.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SeltaRex.Constants;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;
using Xunit;

namespace SeltaRex.Tests
{
    public class StorageTests
    {
        private readonly IDataService dataService = AppContainer.Resolve<IDataService>();

        [Fact]
        public void EverythingEditedComesBackWhenTheScenarioIsOpenedAgain()
        {
            string name = TestApp.NewScenarioName();
            dataService.CreateScenario(name);
            Scenario scenario = dataService.LoadScenario(name).Scenario!;
            // The file paths need not exist; only their strings are stored and read back.
            Dialog dialog = new Dialog() { Sequence = 1, BackgroundImageReference = new FileName("/b/bos.png") };
            dialog.DialogLines.Add(new DialogLine() { Sequence = 1, Text = "Hallo", Character = new Character() { FirstName = "Jan" }, AudioReference = new FileName("/s/hallo.wav") });
            ChoiceNode node = new ChoiceNode() { Id = 4, Title = "Bos", Description = "Donker" };
            node.Dialogs.Add(dialog);
            node.PossibleOutcomes.Add(new PossibleOutcome() { NextChoiceNodeId = 5, Description = "Vlucht", Dialog = new Dialog() });
            scenario.ChoiceNodes.Add(node);

            // UpdateScenario reports its outcome as a status string.
            Assert.Equal("Scenario opgeslagen.", dataService.UpdateScenario(scenario));
            LoadScenarioResult result = dataService.LoadScenario(name);

            ChoiceNode loaded = result.Scenario!.ChoiceNodes.Single();
            Assert.Equal((4, "Bos", "Donker"), (loaded.Id, loaded.Title, loaded.Description));
            Dialog loadedDialog = loaded.Dialogs.Single();
            Assert.Equal("/b/bos.png", loadedDialog.BackgroundImageReference!.FilePath);
            DialogLine line = loadedDialog.DialogLines.Single();
            // DisplayName is the file-name part of the stored path.
            Assert.Equal(("Hallo", "Jan", "hallo.wav"), (line.Text, line.Character.FirstName, line.AudioReference!.DisplayName));
            // An outcome's list text shows its next node Id in brackets, followed by its
            // description.
            Assert.Equal("[5] Vlucht", loaded.PossibleOutcomes.Single().ListFormat);
            Assert.Equal("Geen nieuws is goed nieuws.", result.Message);
        }

        [Fact]
        public void AMissingOrUnreadableScenarioOpensEmptyAndSaysWhy()
        {
            string broken = TestApp.NewScenarioName();
            Directory.CreateDirectory(Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, broken));
            // Unfinished JSON, so the file exists but cannot be parsed.
            File.WriteAllText(Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, broken, broken + ".json"), "{ niet klaar");

            // The second name is never created, so it covers a missing file.
            foreach (string name in new[] { broken, TestApp.NewScenarioName() })
            {
                LoadScenarioResult result = dataService.LoadScenario(name);
                // Both cases return an empty scenario under the name asked for, not null, along
                // with a message that starts with the same text.
                Assert.Equal(name, result.Scenario!.Name);
                Assert.Empty(result.Scenario.ChoiceNodes);
                Assert.StartsWith($"Scenario {name} kon niet geladen worden", result.Message);
            }
        }

        [Fact]
        public void ImportCopiesIntoTheFolderOfItsTypeAndListsIt()
        {
            string source = TestApp.MakeFile("muziek.mp3");

            FileName imported = dataService.ImportFile(FileType.AmbientAudio, source)!;

            // Import copies the file, keeping its name, into the folder for its type.
            Assert.Equal(Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, Paths.AMBIENT_AUDIO, "muziek.mp3"), imported.FilePath);
            Assert.True(File.Exists(imported.FilePath));
            var listed = new ObservableCollection<FileName>();
            // The method fills the collection passed in, not a new one.
            dataService.GetAllFilePaths(listed, FileType.AmbientAudio);
            Assert.Contains(imported, listed);
            // A source file that does not exist gives null instead of an exception.
            Assert.Null(dataService.ImportFile(FileType.Audio, Path.Combine(TestApp.Home, "weg.wav")));
        }

        [Fact]
        public void EachCharacterIsListedOnceWhereverItSpeaks()
        {
            var scenario = new Scenario();
            var node = new ChoiceNode();
            var dialog = new Dialog();
            var outcome = new PossibleOutcome();
            dialog.DialogLines.Add(new DialogLine() { Character = new Character() { FirstName = "Jan" } });
            // A line with no character set adds no name to the list.
            dialog.DialogLines.Add(new DialogLine());
            outcome.Dialog.DialogLines.Add(new DialogLine() { Character = new Character() { FirstName = "Jan" } });
            outcome.Dialog.DialogLines.Add(new DialogLine() { Character = new Character() { FirstName = "Piet" } });
            node.Dialogs.Add(dialog);
            node.PossibleOutcomes.Add(outcome);
            scenario.ChoiceNodes.Add(node);

            scenario.PopulateCharacterCollection();

            // Jan is listed once, even though two separate Character objects carry that name, so
            // duplicates are not matched by object identity.
            Assert.Equal(new[] { "Jan", "Piet" }, scenario.Characters.Select(character => character.FirstName));
        }
    }
}
