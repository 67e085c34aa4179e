using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using SeltaRex.Contracts.Services;
using SeltaRex.Enums;
using SeltaRex.Utilities;
using SeltaRex.ViewModels;
using SeltaRex.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(SeltaRex.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeltaRex.Tests
{
    /// <summary>
    /// Starts the program headless, as Program.Main does, with its home folder in a temporary
    /// folder so that no test touches the user's Ixverex folder.
    /// </summary>
    public static class TestApp
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "seltarex-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly ClassicDesktopStyleApplicationLifetime lifetime = new ClassicDesktopStyleApplicationLifetime() { ShutdownMode = ShutdownMode.OnExplicitShutdown };

        [ModuleInitializer]
        internal static void UseTemporaryHome()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            AppContainer.RegisterDependencies();
        }

        public static AppBuilder BuildAvaloniaApp()
        {
            AppBuilder builder = AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseReactiveUI();
            // The headless session sets the app up without a lifetime; this hands it the desktop
            // lifetime that StartWithClassicDesktopLifetime would.
            typeof(AppBuilder).GetField("_lifetime", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(builder, lifetime);
            return builder;
        }

        /// <summary>
        /// Runs App's start-up against a desktop lifetime and shows the start window.
        /// </summary>
        public static IClassicDesktopStyleApplicationLifetime StartProgram()
        {
            foreach (Window window in lifetime.Windows.ToArray()) window.Close();
            Application.Current!.OnFrameworkInitializationCompleted();
            lifetime.MainWindow!.Show();
            return lifetime;
        }

        public static T OpenWindow<T>() where T : Window
        {
            Dispatcher.UIThread.RunJobs();
            return lifetime.Windows.OfType<T>().Last(window => window.IsVisible);
        }

        public static T ViewModel<T>(this Window window) => (T)window.DataContext!;

        public static EditScenarioWindowViewModel OpenScenarioEditor(out EditScenarioWindow window)
        {
            var startWindow = StartProgram().MainWindow!.ViewModel<MainWindowViewModel>();
            startWindow.NewScenarioName = NewScenarioName();
            startWindow.StartNewScenario();
            window = OpenWindow<EditScenarioWindow>();
            return window.ViewModel<EditScenarioWindowViewModel>();
        }

        public static void AddChoiceMoment(EditScenarioWindowViewModel editor, int id, string title)
        {
            editor.AddChoiceMoment();
            editor.CurrentChoiceNode.Id = id;
            editor.CurrentChoiceNode.Title = title;
            editor.AttemptToSaveChoiceMoment();
        }

        public static void Answer(bool yes)
        {
            var dialog = OpenWindow<ConfirmationDialog>().ViewModel<ConfirmationDialogViewModel>();
            if (yes) dialog.Confirm(); else dialog.Cancel();
            Dispatcher.UIThread.RunJobs();
        }

        public static string NewScenarioName() => "Scenario" + Guid.NewGuid().ToString("N")[..8];

        /// <summary>
        /// A file to import, with the media folders made first, as the file picker makes them
        /// before any import.
        /// </summary>
        public static string MakeFile(string name, string text = "data")
        {
            ScenarioFileManager.VerifyScenarioDirectoryStructure();
            string path = Path.Combine(Home, "bron", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, text);
            return path;
        }
    }

    /// <summary>
    /// Answers the operating system's file dialogs, which a headless run cannot show, and records
    /// what the start window asks for; every other window goes through no screen at all.
    /// </summary>
    public class DialogAnswers : INavigationService
    {
        public string Answer = string.Empty;
        public int EditorLaunches;

        public Task<string> ShowOpenScenarioDialog() => Task.FromResult(Answer);
        public Task<string> ShowImportFileDialog(FileType fileType) => Task.FromResult(Answer);
        public Task LaunchScenarioEditorWindow() { EditorLaunches++; return Task.CompletedTask; }
        public Task LaunchDialogEditorWindow() => Task.CompletedTask;
        public Task ShowConfirmationDialog(ParentWindow parentWindow) => Task.CompletedTask;
        public Task ShowFilePicker() => Task.CompletedTask;
        public void CloseConfirmationDialog() { }
        public void CloseDialogEditorWindow() { }
        public void CloseFilePicker() { }
        public void QuitApplication() { }
    }
}
