using System.IO;
using System.Xml.Serialization;
using Plugin.Sdk.Interfaces;

namespace Plugin.Sdk.Services
{
    /// <summary>
    /// Сервис настроек плагина: хранит <typeparamref name="T"/> в XML-файле папки настроек.
    /// </summary>
    public class BaseConfigurationService<T> where T : new()
    {
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));
        private readonly string _path;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="constants">Общие константы плагина.</param>
        public BaseConfigurationService(IGeneralConstantsService constants)
        {
            // The file is named after the type's short name: ExampleConfig gives
            // ExampleConfig.xml. Two types with the same short name share one file.
            _path = Path.Combine(constants.ConfigDirectory, typeof(T).Name + ".xml");
        }

        /// <summary>
        /// Читает настройки; новые, если они не сохранялись.
        /// </summary>
        public T Get()
        {
            if (!File.Exists(_path))
            {
                // Defaults are returned but not written until Save is called.
                return new T();
            }

            using (var stream = File.OpenRead(_path))
            {
                // An empty or corrupt file throws here instead of falling back to defaults.
                return (T)_serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Сохраняет настройки.
        /// </summary>
        public void Save(T config)
        {
            // File.Create truncates an existing file, so a failure while serializing leaves it
            // partly written.
            using (var stream = File.Create(_path))
            {
                _serializer.Serialize(stream, config);
            }
        }
    }
}
