using System;
using System.IO;
using SeltaRex.Enums;

namespace SeltaRex.Constants
{
    /// <summary>
    /// Where scenarios, their media and their exports are kept: Documents\Ixverex on Windows,
    /// the Ixverex folder in the home folder elsewhere. A scenario is the folder
    /// Scenarios/[name] holding [name].json; the media folders stand in the Scenarios folder.
    /// </summary>
    public static class Paths
    {
        public const string AMBIENT_AUDIO = "AmbientAudio";
        public const string BACKGROUND_IMAGES = "BackgroundImages";
        public const string IMAGES = "Images";
        public const string SOUNDS = "Sounds";
        public const string VIDEOS = "Videos";

        public static readonly string WORKING_FOLDER = Path.Combine(
            Environment.GetFolderPath(OperatingSystem.IsWindows()
                ? Environment.SpecialFolder.MyDocuments
                : Environment.SpecialFolder.UserProfile),
            "Ixverex");

        public static readonly string IXVEREX_SCENARIOS_PATH = Path.Combine(WORKING_FOLDER, "Scenarios");

        public static readonly string EXPORT_PATH = Path.Combine(WORKING_FOLDER, "ExportedScenarios");

        public static string GetDirectoryWithFileType(FileType fileType)
        {
            string folder = fileType switch
            {
                FileType.Image => IMAGES,
                FileType.BackgroundImage => BACKGROUND_IMAGES,
                FileType.Audio => SOUNDS,
                FileType.AmbientAudio => AMBIENT_AUDIO,
                FileType.Video => VIDEOS,
                _ => throw new ArgumentException($"No directory found for FileType {fileType}.")
            };
            return Path.Combine(IXVEREX_SCENARIOS_PATH, folder);
        }

        public static string[] GetAllFileTypePaths()
        {
            return Array.ConvertAll(Enum.GetValues<FileType>(), GetDirectoryWithFileType);
        }

        /// <summary>
        /// The name of the path's last folder, e.g. .../Scenarios/Bos gives Bos; the empty path of
        /// a cancelled dialog gives the empty name.
        /// </summary>
        public static string ExtractScenarioNameFromPath(string path)
        {
            return Path.GetFileName(Path.TrimEndingDirectorySeparator(path ?? string.Empty));
        }
    }
}
