namespace Plugin.App.Models
{
    /// <summary>
    /// Произвольные настройки плагина.
    /// </summary>
    public class ExampleConfig
    {
        /// <summary>
        /// Сервер.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Пинкод.
        /// </summary>
        public string Pincode { get; set; }

        /// <summary>
        /// Дата.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Телефон.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Чекбокс 1.
        /// </summary>
        public bool CheckFirst { get; set; }

        /// <summary>
        /// Чекбокс 2.
        /// </summary>
        public bool CheckSecond { get; set; }

        /// <summary>
        /// Тема установлена в тёмный.
        /// </summary>
        public bool DarkMode { get; set; }
    }
}
