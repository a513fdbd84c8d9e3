using System;
using System.Windows;

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>
    /// Сервис ресурсов оформления.
    /// </summary>
    public class ResourceService
    {
        /// <summary>
        /// Добавляет стили плагина в ресурсы представления.
        /// </summary>
        public void SetTheme(ResourceDictionary resources)
        {
            // Loads Themes/Theme.xaml from the Plugin.Sdk.Wpf assembly. Each call merges one more
            // copy.
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Plugin.Sdk.Wpf;component/Themes/Theme.xaml") });
        }
    }
}
