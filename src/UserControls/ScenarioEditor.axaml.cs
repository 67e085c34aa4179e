/*
 * Code-behind for the ScenarioEditor control; it only loads its XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SeltaRex.UserControls;

public class ScenarioEditor : UserControl
{
    public ScenarioEditor()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
