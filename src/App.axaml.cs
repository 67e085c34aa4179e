/*
 * Loads the application's XAML and, under a classic desktop lifetime, builds the main window with
 * a view model from AppContainer, whose registrations must already exist.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using SeltaRex.Contracts.Services;
using SeltaRex.ViewModels;
using SeltaRex.Views;

namespace SeltaRex;

public class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // The result is discarded; the call only creates the single navigation service
            // instance before the main window's view model.
            AppContainer.Resolve(typeof(INavigationService));
            desktop.MainWindow = new MainWindow()
            {
                DataContext = AppContainer.Resolve(typeof(MainWindowViewModel)),
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
