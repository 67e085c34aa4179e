using Avalonia;
using Avalonia.Logging;
using Avalonia.ReactiveUI;
using System;

namespace SeltaRex
{
    class Program
    {
        // Initialization code. Don't use any Avalonia, third-party APIs or any
        // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
        // yet and stuff might break.
        [STAThread]
        public static void Main(string[] args)
        {
            // Must run before the Avalonia app starts, because App resolves the main window's view
            // model during framework initialization.
            AppContainer.RegisterDependencies();
            BuildAvaloniaApp()
                .StartWithClassicDesktopLifetime(args);
        }

        // Avalonia configuration, don't remove; also used by visual designer.
        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .UseReactiveUI()
                .LogToTrace(LogEventLevel.Warning);
    }
}
