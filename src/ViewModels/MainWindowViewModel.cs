/*
 * Backs the start window. It validates a typed name for a new scenario against existing scenario
 * folders, creates scenarios, opens existing ones through a folder dialog, exports them and quits.
 * The chosen scenario name goes to the editor through IMessageService.ScenarioName, which holds a
 * name only when one has been validated or looked up. Button text and colour reflect the state of
 * the typed name.
 */
using SeltaRex.Models;
using SeltaRex.Wrappers;
using ReactiveUI;
using SeltaRex.Views;
using SeltaRex.Utilities;
using SeltaRex.Constants;
using SeltaRex.Converters;
using SeltaRex.Services;
using SeltaRex.Contracts.Services;
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using System.IO;

namespace SeltaRex.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region Private fields

        private string buttonText = "Gelieve een scenarionaam op te geven...";
        private string buttonTextColor = "Black";
        /// <summary>
        /// Toggled by MakeNewScenario; it shows or hides the name entry for a new scenario.
        /// </summary>
        bool isCheckingNewScenarioName;
        bool scenarioNameIsValid;
		string newScenarioName;
        INavigationService navigationService;
        IDataService dataService;
        IMessageService messageService;

        #endregion

        #region Bindable Properties

        public bool IsCheckingNewScenarioName
        {
            get { return isCheckingNewScenarioName; }
            private set { this.RaiseAndSetIfChanged(ref isCheckingNewScenarioName, value); }
        }

        public string NewScenarioName
        {
            get { return newScenarioName; }
            set
            {
                this.RaiseAndSetIfChanged(ref newScenarioName, value);
                var scenarioPath = Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, value);

                // Three outcomes: an empty name, a folder with that name already under the
                // scenarios path, or a valid name. Only the valid case leaves the name on the
                // message service for the editor to use.
                if (value == string.Empty)
                {
                    ButtonTextColor = "Black";
                    ButtonText = "Gelieve een scenarionaam op te geven...";
                    StatusText = "Om een nieuw scenario aan te maken, gelieve een naam in te typen.";
                    scenarioNameIsValid = false;
                    messageService.ScenarioName = string.Empty;
                }
                else if (Directory.Exists(scenarioPath))
                {
                    ButtonTextColor = "Red";
                    ButtonText = "Naam bestaat reeds, iets anders?";
                    StatusText = "Er bestaat al een scenario onder deze naam, gelieve een andere te bedenken.";
                    scenarioNameIsValid = false;
                    messageService.ScenarioName = string.Empty;
                }
                else
                {
                    ButtonTextColor = "Green";
                    ButtonText = "Maak nieuw scenario aan...";
                    StatusText = string.Empty;
                    scenarioNameIsValid = true;
                    messageService.ScenarioName = value;
                }
            }
        }

        public string ButtonText
        {
            get { return buttonText; }
            set { this.RaiseAndSetIfChanged(ref buttonText, value); }
        }


        public string ButtonTextColor
        {
            get { return buttonTextColor; }
            set { this.RaiseAndSetIfChanged(ref buttonTextColor, value); }
        }

        #endregion

        #region Constructor

        public MainWindowViewModel(INavigationService navigationService, IDataService dataService, IMessageService messageService)
        {
            this.navigationService = navigationService;
            this.dataService = dataService;
            this.messageService = messageService;
            newScenarioName = string.Empty;
            ButtonTextColor = "Black";
            StatusText = "Welkom in de Ixverex scenario bouwer!";
        }

        #endregion

        #region Commands

        /// <summary>
        /// Works as a toggle. StartNewScenario calls it too, to close the name entry again.
        /// </summary>
        public void MakeNewScenario()
		{
			IsCheckingNewScenarioName = !IsCheckingNewScenarioName;
		}

		public async void StartNewScenario()
		{
            // Depends on the NewScenarioName setter having already checked the name and stored it
            // on the message service.
            if (scenarioNameIsValid)
            {
                StatusText = string.Empty;
                dataService.CreateScenario(messageService.ScenarioName);
                MakeNewScenario();
				await navigationService.LaunchScenarioEditorWindow();
                // Resetting through the property, once the awaited launch returns, puts the button
                // back to its prompt and clears the shared scenario name.
                NewScenarioName = string.Empty;
            }
            else
            {
                StatusText = "Scenarionaam is niet in orde, controleer de instructies...";
            }
		}

        public async void SelectAndLaunchExistingScenarioAsync()
        {
            string scenarioPath = await navigationService.ShowOpenScenarioDialog();
            // The file named after the extracted scenario name plus ".json" must exist inside the
            // chosen folder. If it does not, the shared name is cleared again.
            messageService.ScenarioName = Paths.ExtractScenarioNameFromPath(scenarioPath);
            if (!File.Exists(Path.Combine(scenarioPath, messageService.ScenarioName + ".json")))
            {
                StatusText = "Geen scenario gevonden in deze map...";
                messageService.ScenarioName = string.Empty;
            }
            else
            {
                await navigationService.LaunchScenarioEditorWindow();
            }
        }

        public async Task<bool> ExportScenarioAsync()
        {
            string scenarioPath = await navigationService.ShowOpenScenarioDialog();
            string scenarioName = Paths.ExtractScenarioNameFromPath(scenarioPath);

            messageService.ScenarioName = scenarioName;
            if (!File.Exists(Path.Combine(scenarioPath, scenarioName + ".json")))
            {
                StatusText = "Geen scenario gevonden in deze map...";
                return false;
            }
            else
            {
                var result = dataService.LoadScenario(scenarioName);
                StatusText = result.Message;
                if (ScenarioFileManager.ExportScenario(result.Scenario) != null)
                {
                    StatusText = $"Scenario {result.Scenario} succesvol geëxporteerd.";
                }
                else
                {
                    StatusText = $"Export van scenario {result.Scenario} is mislukt.";
                }

                // The return value reports only whether a scenario file was found, not whether the
                // export worked; that result is shown in StatusText.
                return true;
            }
        }

        public async void JumpInTest()
        {
			// Opens the editor on the scenario named "Test" without the existence checks the other
			// open paths perform.
			messageService.ScenarioName = "Test";
            await navigationService.LaunchScenarioEditorWindow();
        }

        public void QuitScenarioBuilder()
        {
            navigationService.QuitApplication();
        }
        #endregion
    }
}
