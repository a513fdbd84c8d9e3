using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Плагин, запускаемый SDK.
    /// </summary>
    public interface IFrontPlugin
    {
        /// <summary>
        /// Теги, добавляемые в каждую запись лога.
        /// </summary>
        Dictionary<string, string> GetTags(IComponentContext context);

        /// <summary>
        /// Регистрирует собственные службы плагина.
        /// </summary>
        void Configuration(ContainerBuilder builder);

        /// <summary>
        /// Запускает плагин.
        /// </summary>
        void Run(IContainer container, CompositeDisposable subscription);

        /// <summary>
        /// Останавливает плагин.
        /// </summary>
        void Stop(IContainer container);
    }
}
