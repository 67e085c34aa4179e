using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SeltaRex.UserControls;

public class PerformerRegionView : UserControl
{
    public PerformerRegionView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
