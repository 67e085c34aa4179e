/*
 * Manages the on-disk layout for scenarios. It creates the working, scenario, export and
 * per-file-type folders, builds open-file filters, and copies imported media into the folder for
 * its file type. Export runs in a fixed order: media is copied from the working folders into a
 * freshly rebuilt export folder, every file reference in a copy of the scenario is rewritten to a
 * relative path with forward slashes, and then the scenario JSON is written into that same folder.
 * The path rewriting shares one StringBuilder field across all calls.
 */
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Text;
using Avalonia.Controls;
using SeltaRex.Constants;
using SeltaRex.Enums;
using SeltaRex.Models;
using SeltaRex.Wrappers;
using File = System.IO.File;

namespace SeltaRex.Utilities
{
    public static class ScenarioFileManager
    {
        /// <summary>
        /// Creates each top-level folder only if it is missing, so repeated calls leave existing
        /// folders and their contents untouched.
        /// </summary>
        public static void VerifyIxverexDirectoryStructure()
        {
            if (!Directory.Exists(Paths.WORKING_FOLDER))
            {
                Directory.CreateDirectory(Paths.WORKING_FOLDER);
            }
            if (!Directory.Exists(Paths.IXVEREX_SCENARIOS_PATH))
            {
                Directory.CreateDirectory(Paths.IXVEREX_SCENARIOS_PATH);
            }
            if (!Directory.Exists(Paths.EXPORT_PATH))
            {
                Directory.CreateDirectory(Paths.EXPORT_PATH);
            }
        }

        public static void CreateScenarioFileSystem(Scenario scenario)
        {
            // The top-level folders are checked first, then one folder per file type.
            VerifyIxverexDirectoryStructure();
            VerifyScenarioDirectoryStructure();
        }

        public static void VerifyScenarioDirectoryStructure()
        {
            // Paths.GetAllFileTypePaths supplies the folder list, and any folder that already
            // exists is left as it is.
            foreach(string directory in Paths.GetAllFileTypePaths())
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
        }

        /// <summary>
        /// Builds a file dialog filter with two extensions per media kind. Image and background
        /// image share one filter, and so do audio and ambient audio.
        /// </summary>
        internal static FileDialogFilter GetAppropriateFilter(FileType fileType)
        {
            FileDialogFilter filter = new FileDialogFilter();
            switch(fileType)
            {
                case FileType.Image:
                case FileType.BackgroundImage:
                    filter.Extensions.Add("png");
                    filter.Extensions.Add("jpg");
                    filter.Name = "Afbeeldingen";
                    return filter;

                case FileType.Audio:
                case FileType.AmbientAudio:
                    filter.Extensions.Add("wav");
                    filter.Extensions.Add("mp3");
                    filter.Name = "Geluidsbestanden";
                    return filter;

                case FileType.Video:
                    filter.Extensions.Add("mp4");
                    filter.Extensions.Add("m4v");
                    filter.Name = "Videobestanden";
                    return filter;

                // Any FileType without a case here throws ArgumentException, so each media type
                // that needs a filter needs its own case.
                default:
                    throw new ArgumentException($"No extensions found for FileType {fileType}.");
            }
        }

        /// <summary>
        /// Copies an imported file into the folder for its file type and returns a FileName for the
        /// copy's path, not the source path.
        /// </summary>
        internal static FileName CopyFileToAppropriateDirectory(FileType fileType, string filePath)
        {
            if (File.Exists(filePath))
            {
                FileInfo info = new FileInfo(filePath);
                string destinationFilePath = Path.Combine(Paths.GetDirectoryWithFileType(fileType), info.Name);
                // If a file with the same name is already there, it is kept and not overwritten,
                // so importing cat.png from two different folders gives the first copy both times.
                // This check also keeps File.Copy, which is called without overwrite, from
                // throwing on the clash.
                if (!File.Exists(destinationFilePath))
                {
                    File.Copy(filePath, destinationFilePath);
                }
                return new FileName(destinationFilePath);
            }

            // Reached when the source path does not exist at call time.
            throw new IOException("File you attempted to import no longer exists.");
        }
        
        /// <summary>
        /// Shared buffer for MakeRelativePathAndSetSeparator. Each call clears it first, so two
        /// calls must not run at the same time.
        /// </summary>
        private static StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Copies all media into the export folder, then rewrites every file reference in the
        /// scenario to a relative, extension-less path and writes the scenario JSON next to the
        /// media. The paths are changed on a copy of the scenario, so the object passed in keeps
        /// its own paths and can be exported again.
        /// </summary>
        public static string ExportScenario(Scenario scenario)
        {
            scenario = JsonConvert.DeserializeObject<Scenario>(scenario.JSON)!;
            // Media is copied before any path is rewritten. This call also recreates the
            // scenario's export folder, which the JSON is written into below.
            string responseString = CopyToExportedScenariosDirectory(scenario);
            foreach (ChoiceNode node in scenario.ChoiceNodes)
            {
                foreach (Dialog dialog in node.Dialogs)
                {
                    // Null references and empty paths are skipped, because
                    // MakeRelativePathAndSetSeparator needs a path containing "Scenarios" and a
                    // dot.
                    if (dialog.AmbientAudioReference != null && !string.IsNullOrEmpty(dialog.AmbientAudioReference.FilePath)) dialog.AmbientAudioReference.FilePath = MakeRelativePathAndSetSeparator(dialog.AmbientAudioReference.FilePath);
                    if (dialog.BackgroundImageReference != null && !string.IsNullOrEmpty(dialog.BackgroundImageReference.FilePath)) dialog.BackgroundImageReference.FilePath = MakeRelativePathAndSetSeparator(dialog.BackgroundImageReference.FilePath);
                    foreach (DialogLine dialogLine in dialog.DialogLines)
                    {
                        if(dialogLine.AudioReference != null && !string.IsNullOrEmpty(dialogLine.AudioReference.FilePath)) dialogLine.AudioReference.FilePath = MakeRelativePathAndSetSeparator(dialogLine.AudioReference.FilePath);
                        if (dialogLine.ImageReference != null && !string.IsNullOrEmpty(dialogLine.ImageReference.FilePath)) dialogLine.ImageReference.FilePath = MakeRelativePathAndSetSeparator(dialogLine.ImageReference.FilePath);
                    }
                }
                // Outcome dialogs carry the same four kinds of reference and are rewritten the
                // same way. Each outcome must have a Dialog.
                foreach (PossibleOutcome outcome in node.PossibleOutcomes)
                {
                    Dialog dialog = outcome.Dialog;
                    if (dialog.AmbientAudioReference != null && !string.IsNullOrEmpty(dialog.AmbientAudioReference.FilePath)) dialog.AmbientAudioReference.FilePath = MakeRelativePathAndSetSeparator(dialog.AmbientAudioReference.FilePath);
                    if (dialog.BackgroundImageReference != null && !string.IsNullOrEmpty(dialog.BackgroundImageReference.FilePath)) dialog.BackgroundImageReference.FilePath = MakeRelativePathAndSetSeparator(dialog.BackgroundImageReference.FilePath);
                    foreach (DialogLine dialogLine in dialog.DialogLines)
                    {
                        if(dialogLine.AudioReference != null && !string.IsNullOrEmpty(dialogLine.AudioReference.FilePath)) dialogLine.AudioReference.FilePath = MakeRelativePathAndSetSeparator(dialogLine.AudioReference.FilePath);
                        if (dialogLine.ImageReference != null && !string.IsNullOrEmpty(dialogLine.ImageReference.FilePath)) dialogLine.ImageReference.FilePath = MakeRelativePathAndSetSeparator(dialogLine.ImageReference.FilePath);
                    }
                }
            }
            responseString += " Scenario.json file aangepast voor Unity.";
            // The file is named after the scenario, so Name "Demo" gives
            // EXPORT_PATH/Demo/Demo.json, inside the folder built by
            // CopyToExportedScenariosDirectory.
            File.WriteAllText(Path.Combine(Paths.EXPORT_PATH, scenario.Name, scenario.Name + ".json"), scenario.JSON);
            return responseString;
        }

        /// <summary>
        /// Wipes and recreates EXPORT_PATH/&lt;scenario name&gt; with five media subfolders. It
        /// then copies every top-level file from each working media folder into the matching
        /// subfolder, whether or not the scenario references that file.
        /// </summary>
        private static string CopyToExportedScenariosDirectory(Scenario scenario)
        {
            string baseExportDir = Path.Combine(Paths.EXPORT_PATH, scenario.Name);
            string ambientAudioExportDir = Path.Combine(baseExportDir, Paths.AMBIENT_AUDIO);
            string backgroundImagesExportDir = Path.Combine(baseExportDir, Paths.BACKGROUND_IMAGES);
            string imagesExportDir = Path.Combine(baseExportDir, Paths.IMAGES);
            string soundsExportDir = Path.Combine(baseExportDir, Paths.SOUNDS);
            string videosExportDir = Path.Combine(baseExportDir, Paths.VIDEOS);

            // Deleting the old export first means no target file exists yet, so File.Copy without
            // overwrite cannot fail on a name clash. Anything left from a previous export is lost.
            if (Directory.Exists(baseExportDir))
            {
                Directory.Delete(baseExportDir, true);
            }
            Directory.CreateDirectory(baseExportDir);
            Directory.CreateDirectory(ambientAudioExportDir);
            Directory.CreateDirectory(backgroundImagesExportDir);
            Directory.CreateDirectory(imagesExportDir);
            Directory.CreateDirectory(soundsExportDir);
            Directory.CreateDirectory(videosExportDir);

            foreach (string sourceFilePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(FileType.AmbientAudio)))
            {
                FileInfo info = new FileInfo(sourceFilePath);
                File.Copy(sourceFilePath, Path.Combine(ambientAudioExportDir, info.Name));
            }
            // Files of FileType.Audio go to the SOUNDS folder, the one pairing where the type name
            // and the folder name differ.
            foreach (string sourceFilePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(FileType.Audio)))
            {
                FileInfo info = new FileInfo(sourceFilePath);
                File.Copy(sourceFilePath, Path.Combine(soundsExportDir, info.Name));
            }
            foreach (string sourceFilePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(FileType.BackgroundImage)))
            {
                FileInfo info = new FileInfo(sourceFilePath);
                File.Copy(sourceFilePath, Path.Combine(backgroundImagesExportDir, info.Name));
            }
            foreach (string sourceFilePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(FileType.Image)))
            {
                FileInfo info = new FileInfo(sourceFilePath);
                File.Copy(sourceFilePath, Path.Combine(imagesExportDir, info.Name));
            }
            foreach (string sourceFilePath in Directory.GetFiles(Paths.GetDirectoryWithFileType(FileType.Video)))
            {
                FileInfo info = new FileInfo(sourceFilePath);
                File.Copy(sourceFilePath, Path.Combine(videosExportDir, info.Name));
            }
            // The message is fixed, because a failed copy throws instead of returning.
            return "Copying of files to export directory successful.";
        }

        /// <summary>
        /// Turns an absolute path into one that starts at "Scenarios", uses forward slashes and has
        /// no extension. For example, D:\Work\Scenarios\Demo\Images\cat.png becomes
        /// Scenarios/Demo/Images/cat.
        /// </summary>
        private static string MakeRelativePathAndSetSeparator(string path)
        {
            sb.Clear();
            foreach (char c in path)
            {
                if (c == '\\') sb.Append('/');
                else sb.Append(c);
            }
            // IndexOf takes the first match, so the result starts at the earliest occurrence of
            // "Scenarios" anywhere in the path. If there is none, IndexOf gives -1 and Remove
            // throws.
            int charIndex = sb.ToString().IndexOf("Scenarios");
            sb.Remove(0, charIndex);
            // LastIndexOf finds the extension dot even when folder names contain dots. A path with
            // no dot gives -1 and Remove throws.
            charIndex = sb.ToString().LastIndexOf(".");
            sb.Remove(charIndex, sb.Length - charIndex);
            return sb.ToString();
        }
    }
}
