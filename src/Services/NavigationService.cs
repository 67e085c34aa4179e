/*
 * Opens each window over its owner and keeps the latest window of each kind, to close it or use it
 * as an owner. The order of calls matters: the dialog editor needs the scenario editor open first.
 * The file picker needs the dialog editor, and the import file dialog needs the picker. A
 * confirmation needs the owner it names. The modal windows return their ShowDialog task, so
 * callers wait until they close; the scenario editor opens modeless and returns at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using SeltaRex.Constants;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Utilities;
using SeltaRex.ViewModels;
using SeltaRex.Views;
using SeltaRex.Wrappers;

namespace SeltaRex.Services
{
    /// <summary>
    /// Opens and closes the windows. Each window gets a fresh view model from AppContainer when it
    /// opens, so that view model reads the message service at that moment.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IMessageService messageService;
        private EditScenarioWindow? scenarioEditorWindow;
        private EditDialogWindow? dialogEditorWindow;
        private ConfirmationDialog? confirmationDialog;
        private FilePickerWindow? filePickerWindow;

        /// <summary>
        /// Null when the application has no classic desktop lifetime; MainWindow is then null too,
        /// and QuitApplication does nothing.
        /// </summary>
        private static IClassicDesktopStyleApplicationLifetime? Desktop =>
            Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;

        private static Window? MainWindow => Desktop?.MainWindow;

        public NavigationService(IMessageService messageService)
        {
            this.messageService = messageService;
        }

        public Task LaunchScenarioEditorWindow()
        {
            scenarioEditorWindow = new EditScenarioWindow() { DataContext = AppContainer.Resolve<EditScenarioWindowViewModel>() };
            scenarioEditorWindow.Show(MainWindow!);
            return Task.CompletedTask;
        }

        public Task LaunchDialogEditorWindow()
        {
            dialogEditorWindow = new EditDialogWindow() { DataContext = AppContainer.Resolve<EditDialogWindowViewModel>() };
            // The owner is the scenario editor, which must already have been launched.
            return dialogEditorWindow.ShowDialog(scenarioEditorWindow!);
        }

        public Task ShowConfirmationDialog(ParentWindow parentWindow)
        {
            // A dialog closed without an answer leaves this Undefined, not an earlier Ok.
            messageService.ConfirmationDialogResult = new DialogResult();
            confirmationDialog = new ConfirmationDialog() { DataContext = AppContainer.Resolve<ConfirmationDialogViewModel>() };
            // The owner follows the caller, so the dialog sits over the window that asked.
            Window owner = parentWindow == ParentWindow.DialogEditorWindow ? dialogEditorWindow! : scenarioEditorWindow!;
            return confirmationDialog.ShowDialog(owner);
        }

        public Task ShowFilePicker()
        {
            filePickerWindow = new FilePickerWindow() { DataContext = AppContainer.Resolve<FilePickerViewModel>() };
            // The file picker always opens over the dialog editor.
            return filePickerWindow.ShowDialog(dialogEditorWindow!);
        }

        public void CloseConfirmationDialog()
        {
            // Does nothing if no confirmation dialog has been shown yet.
            confirmationDialog?.Close();
        }

        public void CloseDialogEditorWindow()
        {
            dialogEditorWindow?.Close();
        }

        public void CloseFilePicker()
        {
            filePickerWindow?.Close();
        }

        public async Task<string> ShowOpenScenarioDialog()
        {
            OpenFolderDialog dialog = new OpenFolderDialog() { Directory = Paths.IXVEREX_SCENARIOS_PATH };
            // A cancelled folder dialog gives null, which becomes the empty string;
            // Paths.ExtractScenarioNameFromPath turns that into the empty name.
            return await dialog.ShowAsync(MainWindow!) ?? string.Empty;
        }

        public async Task<string> ShowImportFileDialog(FileType fileType)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                AllowMultiple = false,
                Filters = new List<FileDialogFilter>() { ScenarioFileManager.GetAppropriateFilter(fileType) }
            };
            string[]? result = await dialog.ShowAsync(filePickerWindow!);
            // Only one file can be chosen; a null result and an empty array both count as
            // cancelled.
            return result is { Length: > 0 } ? result[0] : string.Empty;
        }

        public void QuitApplication()
        {
            Desktop?.Shutdown();
        }
    }
}
