using System;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Общие константы плагина.
    /// </summary>
    public interface IGeneralConstantsService
    {
        /// <summary>
        /// Папка настроек и логов.
        /// </summary>
        string ConfigDirectory { get; }
    }

    /// <summary>
    /// Фоновый обработчик: создаётся при запуске, освобождается при остановке.
    /// </summary>
    public interface IWorker : IDisposable
    {
    }

    /// <summary>
    /// Обработчик событий: создаётся при запуске, освобождается при остановке.
    /// </summary>
    public interface IHandler : IDisposable
    {
    }

    /// <summary>
    /// Класс создаётся сразу после построения контейнера.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}
