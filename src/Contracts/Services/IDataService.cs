using System.Collections.ObjectModel;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;

namespace SeltaRex.Contracts.Services
{
    public interface IDataService
    {
        void CreateScenario(string scenarioName);

        LoadScenarioResult LoadScenario(string scenarioName);

        /// <summary>
        /// Writes the scenario and returns the status text for the user.
        /// </summary>
        string UpdateScenario(Scenario scenario);

        /// <summary>
        /// Copies the file into the folder of its type; null when that fails.
        /// </summary>
        FileName? ImportFile(FileType fileType, string filePath);

        void GetAllFilePaths(ObservableCollection<FileName> fileNames, FileType fileType);
    }
}
