/*
 * Tests the start window in two ways. Some tests use the real headless program through
 * StartProgram. Others build MainWindowViewModel directly with a DialogAnswers stub as its
 * navigation service, so file dialogs return a preset path and editor launches are counted instead
 * of shown. The shared data and message services come from the container, and the message service
 * carries the chosen scenario name on to the editor. Between them, the tests cover name
 * validation, creating, opening, the Test shortcut and export.
 */
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using SeltaRex.Constants;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Utilities;
using SeltaRex.ViewModels;
using SeltaRex.Views;
using SeltaRex.Wrappers;
using Xunit;

namespace SeltaRex.Tests
{
    public class StartWindowTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test starts with an empty answer
        /// and a launch count of zero.
        /// </summary>
        private readonly DialogAnswers answers = new DialogAnswers();
        private readonly IDataService dataService = AppContainer.Resolve<IDataService>();
        private readonly IMessageService messageService = AppContainer.Resolve<IMessageService>();

        /// <summary>
        /// Built with the stub instead of the container's navigation service, so opening a scenario
        /// only counts a launch.
        /// </summary>
        private MainWindowViewModel StartWindowWithAnswers() => new MainWindowViewModel(answers, dataService, messageService);

        [AvaloniaFact]
        public void ProgramOpensTheStartWindowAndAfsluitenEndsIt()
        {
            var lifetime = TestApp.StartProgram();
            var window = Assert.IsType<MainWindow>(lifetime.MainWindow);
            Assert.Equal("Welkom in de Ixverex scenario bouwer!", window.ViewModel<MainWindowViewModel>().StatusText);
            // The buttons are picked by their MainMenu style class, in tree order; buttons[3]
            // being the exit button depends on that order.
            Button[] buttons = window.GetLogicalDescendants().OfType<Button>().Where(button => button.Classes.Contains("MainMenu")).ToArray();
            Assert.Equal(new[] { "Nieuw scenario", "Scenario bewerken", "Scenario exporteren", "Afsluiten" }, buttons.Select(button => button.Content));
            bool exited = false;
            // The handler is attached before the command runs, and the assertion right after needs
            // Exit to have been raised during Execute.
            lifetime.Exit += (sender, e) => exited = true;

            buttons[3].Command!.Execute(null);

            Assert.True(exited);
        }

        [AvaloniaFact]
        public void NewScenarioChecksItsNameThenWritesItAndOpensTheEditor()
        {
            var startWindow = TestApp.StartProgram().MainWindow!.ViewModel<MainWindowViewModel>();
            string name = TestApp.NewScenarioName();
            // This switches the start window into name-checking mode; the button text and colour
            // below follow each change of NewScenarioName.
            startWindow.MakeNewScenario();
            Assert.True(startWindow.IsCheckingNewScenarioName);

            startWindow.NewScenarioName = string.Empty;
            Assert.Equal(("Black", "Gelieve een scenarionaam op te geven..."), (startWindow.ButtonTextColor, startWindow.ButtonText));
            // An empty name is refused with a status message, and nothing is created.
            startWindow.StartNewScenario();
            Assert.Equal("Scenarionaam is niet in orde, controleer de instructies...", startWindow.StatusText);
            // Creating this name first gives the red "already exists" state.
            dataService.CreateScenario("Bestaand");
            startWindow.NewScenarioName = "Bestaand";
            Assert.Equal(("Red", "Naam bestaat reeds, iets anders?"), (startWindow.ButtonTextColor, startWindow.ButtonText));
            startWindow.NewScenarioName = name;
            Assert.Equal(("Green", "Maak nieuw scenario aan..."), (startWindow.ButtonTextColor, startWindow.ButtonText));

            startWindow.StartNewScenario();

            // A valid name is stored as the file <scenarios>/<name>/<name>.json.
            Assert.True(File.Exists(Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, name, name + ".json")));
            Assert.Equal(name, TestApp.OpenWindow<EditScenarioWindow>().ViewModel<EditScenarioWindowViewModel>().Scenario.Name);
            // The name box is cleared once the editor opens.
            Assert.Equal(string.Empty, startWindow.NewScenarioName);
        }

        [AvaloniaFact]
        public void ScenarioBewerkenOpensOnlyAFolderHoldingItsScenario()
        {
            var startWindow = StartWindowWithAnswers();
            string name = TestApp.NewScenarioName();
            dataService.CreateScenario(name);
            string folder = Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, name);

            // Neither an empty answer, as from a cancelled dialog, nor a media folder holds a
            // scenario file.
            foreach (string notAScenario in new[] { string.Empty, Paths.GetDirectoryWithFileType(FileType.Audio) })
            {
                answers.Answer = notAScenario;
                // The call is not awaited; the assertions that follow expect it to have finished,
                // which DialogAnswers' already-completed tasks allow.
                startWindow.SelectAndLaunchExistingScenarioAsync();
                Assert.Equal("Geen scenario gevonden in deze map...", startWindow.StatusText);
            }
            Assert.Equal(0, answers.EditorLaunches);

            // A trailing separator must still resolve to the scenario folder and its name.
            answers.Answer = folder + Path.DirectorySeparatorChar;
            startWindow.SelectAndLaunchExistingScenarioAsync();

            Assert.Equal(1, answers.EditorLaunches);
            Assert.Equal(name, messageService.ScenarioName);
        }

        [AvaloniaFact]
        public void JumpInTestOpensTheScenarioNamedTest()
        {
            // This opens the scenario named "Test" without asking for a folder.
            StartWindowWithAnswers().JumpInTest();

            Assert.Equal(1, answers.EditorLaunches);
            Assert.Equal("Test", messageService.ScenarioName);
        }

        [AvaloniaFact]
        public void ExportCopiesTheMediaAndWritesRelativePaths()
        {
            string name = TestApp.NewScenarioName();
            dataService.CreateScenario(name);
            Scenario scenario = dataService.LoadScenario(name).Scenario!;
            Dialog dialog = new Dialog() { AmbientAudioReference = dataService.ImportFile(FileType.AmbientAudio, TestApp.MakeFile("wind.wav")) };
            // The image name has two dots, to check that only the last extension is removed in the
            // export.
            dialog.DialogLines.Add(new DialogLine() { Sequence = 1, ImageReference = dataService.ImportFile(FileType.Image, TestApp.MakeFile("deur.v2.png")) });
            ChoiceNode node = new ChoiceNode() { Id = 1, Title = "Begin" };
            node.PossibleOutcomes.Add(new PossibleOutcome() { NextChoiceNodeId = 2, Dialog = dialog });
            scenario.ChoiceNodes.Add(node);
            dataService.UpdateScenario(scenario);
            var startWindow = StartWindowWithAnswers();
            answers.Answer = Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, name);

            // Result blocks until the export task ends; true means the export succeeded.
            Assert.True(startWindow.ExportScenarioAsync().Result);

            Assert.Equal($"Scenario {name} succesvol geëxporteerd.", startWindow.StatusText);
            string exportFolder = Path.Combine(Paths.EXPORT_PATH, name);
            Assert.True(File.Exists(Path.Combine(exportFolder, Paths.AMBIENT_AUDIO, "wind.wav")));
            // The Videos folder is created even though the scenario uses no video.
            Assert.True(Directory.Exists(Path.Combine(exportFolder, Paths.VIDEOS)));
            string json = File.ReadAllText(Path.Combine(exportFolder, name + ".json"));
            // Exported references are relative paths of the form "Scenarios/<type folder>/<name>",
            // without extension.
            Assert.Contains("\"Scenarios/AmbientAudio/wind\"", json);
            Assert.Contains("\"Scenarios/Images/deur.v2\"", json);
            // Exporting twice more must leave the in-memory reference path unchanged and produce
            // the same JSON, so export does not rewrite the scenario's own references and can be
            // repeated.
            string imagePath = dialog.DialogLines[0].ImageReference!.FilePath;
            ScenarioFileManager.ExportScenario(scenario);
            ScenarioFileManager.ExportScenario(scenario);
            Assert.Equal(imagePath, dialog.DialogLines[0].ImageReference!.FilePath);
            Assert.Equal(json, File.ReadAllText(Path.Combine(exportFolder, name + ".json")));
        }
    }
}
