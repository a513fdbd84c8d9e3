using System.Linq;
using Autofac;
using Autofac.Core;
using Splat;

namespace Plugin.Sdk.Wpf
{
    /// <summary>
    /// Связь контейнера плагина с локатором служб ReactiveUI.
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Регистрирует службы контейнера в локаторе.
        /// </summary>
        public static void SetContainer(IContainer container)
        {
            foreach (var type in container.ComponentRegistry.Registrations
                         .SelectMany(registration => registration.Services.OfType<TypedService>())
                         .Select(service => service.ServiceType))
            {
                // Each lookup resolves from the container, so Autofac lifetimes still apply. A
                // type offered by several registrations is registered again for each of them.
                Locator.CurrentMutable.Register(() => container.Resolve(type), type);
            }
        }
    }
}
