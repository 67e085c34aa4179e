/*
 * Window whose whole content is loaded from its XAML at construction.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SeltaRex.Views;

public class FilePickerWindow : Window
{
    public FilePickerWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
