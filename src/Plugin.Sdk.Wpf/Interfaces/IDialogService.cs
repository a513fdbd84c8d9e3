namespace Plugin.Sdk.Wpf.Interfaces
{
    /// <summary>
    /// Сервис диалогов.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Показывает сообщение с одной кнопкой.
        /// </summary>
        void ShowNotification(string title, string message, string buttonText);
    }
}
