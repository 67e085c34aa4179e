using System.Threading.Tasks;
using SeltaRex.Enums;

namespace SeltaRex.Contracts.Services
{
    public interface INavigationService
    {
        Task LaunchScenarioEditorWindow();

        /// <summary>
        /// Ends when the dialog editor closes.
        /// </summary>
        Task LaunchDialogEditorWindow();

        /// <summary>
        /// Ends when the dialog closes; its answer is then in the message service.
        /// </summary>
        Task ShowConfirmationDialog(ParentWindow parentWindow);

        /// <summary>
        /// Ends when the file picker closes.
        /// </summary>
        Task ShowFilePicker();

        void CloseConfirmationDialog();

        void CloseDialogEditorWindow();

        void CloseFilePicker();

        /// <summary>
        /// The chosen scenario folder, or the empty string when cancelled.
        /// </summary>
        Task<string> ShowOpenScenarioDialog();

        /// <summary>
        /// The chosen file, or the empty string when cancelled.
        /// </summary>
        Task<string> ShowImportFileDialog(FileType fileType);

        void QuitApplication();
    }
}
