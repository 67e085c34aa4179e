/*
 * Code-behind for the DialogEditor control; it only loads its XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SeltaRex.UserControls;

public class DialogEditor : UserControl
{
    public DialogEditor()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
