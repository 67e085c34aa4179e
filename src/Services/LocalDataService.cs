/*
 * Keeps scenarios as JSON files and media as copied files under the working folder, through
 * ScenarioFileManager and Paths. Creating a scenario builds its folders and writes an empty
 * scenario at once. Loading never throws: it falls back to an empty scenario with a message.
 * Saving turns any error into its returned status text. A failed import becomes null.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Newtonsoft.Json;
using SeltaRex.Constants;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Utilities;
using SeltaRex.Wrappers;

namespace SeltaRex.Services
{
    /// <summary>
    /// Keeps every scenario as Scenarios/[name]/[name].json in the working folder.
    /// </summary>
    public class LocalDataService : IDataService
    {
        public LocalDataService()
        {
            // Checks the folder structure when the service is built, before any method below
            // touches the disk.
            ScenarioFileManager.VerifyIxverexDirectoryStructure();
        }

        public void CreateScenario(string scenarioName)
        {
            Scenario scenario = new Scenario() { Name = scenarioName };
            ScenarioFileManager.CreateScenarioFileSystem(scenario);
            UpdateScenario(scenario);
        }

        public LoadScenarioResult LoadScenario(string scenarioName)
        {
            try
            {
                Scenario? scenario = JsonConvert.DeserializeObject<Scenario>(File.ReadAllText(GetScenarioFilePath(scenarioName)));
                if (scenario != null)
                {
                    return new LoadScenarioResult(scenario);
                }
                // An empty file deserialises to null; throwing sends that case into the same
                // fallback as an unreadable file.
                throw new JsonException("Het bestand is leeg.");
            }
            catch (Exception exception)
            {
                // Any failure, a missing file included, opens an empty scenario under the
                // requested name. A later save then writes over the same file path.
                return new LoadScenarioResult(new Scenario() { Name = scenarioName })
                {
                    Message = $"Scenario {scenarioName} kon niet geladen worden, een leeg scenario werd geopend: {exception.Message}"
                };
            }
        }

        public string UpdateScenario(Scenario scenario)
        {
            try
            {
                // Creates the scenario folder if it is missing, so a save works even without
                // CreateScenarioFileSystem.
                Directory.CreateDirectory(Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, scenario.Name));
                File.WriteAllText(GetScenarioFilePath(scenario.Name), scenario.JSON);
                return "Scenario opgeslagen.";
            }
            catch (Exception exception)
            {
                return $"Scenario kon niet opgeslagen worden: {exception.Message}";
            }
        }

        public FileName? ImportFile(FileType fileType, string filePath)
        {
            try
            {
                return ScenarioFileManager.CopyFileToAppropriateDirectory(fileType, filePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void GetAllFilePaths(ObservableCollection<FileName> fileNames, FileType fileType)
        {
            ScenarioFileManager.VerifyScenarioDirectoryStructure();
            foreach (string filePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(fileType)))
            {
                fileNames.Add(new FileName(filePath));
            }
            // New files are added to whatever the caller's collection already holds, and the whole
            // collection is then sorted in place.
            Sorter.Sort(fileNames);
        }

        private static string GetScenarioFilePath(string scenarioName)
        {
            return Path.Combine(Paths.IXVEREX_SCENARIOS_PATH, scenarioName, scenarioName + ".json");
        }
    }
}
