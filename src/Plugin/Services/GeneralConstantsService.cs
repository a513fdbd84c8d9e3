using System.IO;
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    /// <inheritdoc />
    public class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// Папка сборки плагина.
        /// </summary>
        public string ConfigDirectory => Path.GetDirectoryName(typeof(GeneralConstantsService).Assembly.Location);
    }
}
