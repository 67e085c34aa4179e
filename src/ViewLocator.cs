/*
 * An Avalonia data template that gives each ViewModelBase the view found by its type name. It
 * falls back to a text block naming the type it could not find.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using SeltaRex.ViewModels;

namespace SeltaRex
{
    /// <summary>
    /// Shows a view model by the view of the same name: SeltaRex.ViewModels.XViewModel gives
    /// SeltaRex.Views.XView.
    /// </summary>
    public class ViewLocator : IDataTemplate
    {
        public Control? Build(object? data)
        {
            if (data is null)
            {
                return null;
            }

            var name = data.GetType().FullName!.Replace("ViewModel", "View");
            // Type.GetType without an assembly name searches only the calling assembly and the
            // core library, so views must be in this assembly.
            var type = Type.GetType(name);
            if (type != null)
            {
                return (Control)Activator.CreateInstance(type)!;
            }

            return new TextBlock { Text = "Niet gevonden: " + name };
        }

        public bool Match(object? data)
        {
            return data is ViewModelBase;
        }
    }
}
