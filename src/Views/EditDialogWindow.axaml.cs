/*
 * Window whose layout is loaded from XAML at construction. Once shown, it adds one unit to its
 * height and then switches itself to the maximized state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using SeltaRex.Models;
using SeltaRex.ViewModels;
using Newtonsoft.Json;
using System;

namespace SeltaRex.Views;

public class EditDialogWindow : Window
{
    public EditDialogWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        Height += 1;
        WindowState = WindowState.Maximized;
    }
}
