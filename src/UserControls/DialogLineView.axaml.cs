/*
 * Code-behind for the DialogLineView control; it only loads its XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SeltaRex.UserControls;

public class DialogLineView : UserControl
{
    public DialogLineView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
