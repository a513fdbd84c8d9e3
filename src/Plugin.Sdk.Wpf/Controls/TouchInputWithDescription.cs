using System.Windows.Controls;
using System.Windows.Input;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// Поле ввода, открывающее клавиатуру iikoFront по касанию.
    /// </summary>
    public class TouchInputWithDescription : TextBox
    {
        /// <summary>
        /// Менеджер представлений окна.
        /// </summary>
        public IViewManager ViewManager { get; set; }

        /// <inheritdoc />
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // A null result from ShowKeyboard keeps the current text. ViewManager must be set
            // before the first click, or this line throws.
            Text = ViewManager.ShowKeyboard(string.Empty, Text) ?? Text;
        }
    }
}
