/*
 * Code-behind for the scenario editor, which finds two list boxes by name in its XAML. Hovering
 * one list clears the other's selection. After opening, a double tap in either list asks the view
 * model to edit that list's selected entry.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using SeltaRex.Models;
using SeltaRex.ViewModels;
using Newtonsoft.Json;
using System;

namespace SeltaRex.Views;

public class EditScenarioWindow : Window
{
    private ListBox? dialogListBox;
    private ListBox? outcomeListBox;

    public EditScenarioWindow()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
        dialogListBox = (Content as Control)?.FindControl<ListBox>("dialogListBox");
        outcomeListBox = (Content as Control)?.FindControl<ListBox>("outcomeListBox");

        if (dialogListBox == null)
        {
            Console.WriteLine("DialogListBox not found.");
        }

        if (outcomeListBox == null)
        {
            Console.WriteLine("OutcomeListBox not found.");
        }

        if (dialogListBox != null && outcomeListBox != null)
        {
            dialogListBox.PointerEntered += (object? sender, PointerEventArgs eventArgs) =>
                        {
                            outcomeListBox.SelectedIndex = -1;
                        };

            outcomeListBox.PointerEntered += (object? sender, PointerEventArgs eventArgs) =>
                        {
                            dialogListBox.SelectedIndex = -1;
                        };
        }
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        Height += 1;

        if (DataContext is EditScenarioWindowViewModel vm)
        { 
            if( dialogListBox != null && outcomeListBox != null )
            {
                dialogListBox.DoubleTapped += (object? sender, TappedEventArgs s) =>
                {
                    vm.EditSelectedDialog();
                };

                outcomeListBox.DoubleTapped += (object? sender, TappedEventArgs s) =>
                {
                    vm.EditSelectedPossibleOutcome();
                };

                // Returning here skips the message below, which is printed if the view model or
                // either list box is missing.
                return;
            }         
        }
        Console.WriteLine("Something was null.");
    }
}
