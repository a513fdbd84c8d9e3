/*
 * Shows a blocking message window with one button, centred on the screen and sized to its text.
 */
using System.Windows;
using System.Windows.Controls;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.Sdk.Wpf.Services
{
    /// <inheritdoc />
    public class DialogService : IDialogService
    {
        /// <inheritdoc />
        public void ShowNotification(string title, string message, string buttonText)
        {
            var window = new Window { Title = title, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            // IsDefault lets Enter press the button, and its click closes the window, which ends
            // ShowDialog.
            var button = new Button { Content = buttonText, IsDefault = true };
            button.Click += (sender, e) => window.Close();
            window.Content = new StackPanel { Children = { new TextBlock { Text = message }, button } };
            window.ShowDialog();
        }
    }
}
