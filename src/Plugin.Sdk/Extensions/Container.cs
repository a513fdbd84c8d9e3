/*
 * Startup steps that run on a built container and return it so they can be chained: hand the
 * container to a locator setup callback, initialise ReactiveUI, eagerly resolve classes marked
 * with PrecreationAttribute, and start the plugin with a subscription.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Interfaces;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Extensions.Container
{
    /// <summary>
    /// Шаги запуска плагина на построенном контейнере.
    /// </summary>
    public static class ContainerExtensions
    {
        /// <summary>
        /// Передаёт контейнер в локатор служб.
        /// </summary>
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setContainer)
        {
            // The callback, for example PluginContext.SetContainer from the WPF library, copies
            // the container's services into the Splat locator.
            setContainer(container);
            return container;
        }

        /// <summary>
        /// Инициализирует ReactiveUI.
        /// </summary>
        public static IContainer SetReactiveLifetimeScope(this IContainer container)
        {
            Locator.CurrentMutable.InitializeReactiveUI();
            return container;
        }

        /// <summary>
        /// Создаёт службы, отмеченные <see cref="PrecreationAttribute"/>.
        /// </summary>
        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container)
        {
            // Every typed service of a marked class is resolved. A class exposed as itself and two
            // interfaces is resolved three times, which yields one object only if it is registered
            // as a singleton.
            foreach (var service in container.ComponentRegistry.Registrations
                         .Where(registration => registration.Activator.LimitType.GetCustomAttribute<PrecreationAttribute>() != null)
                         .SelectMany(registration => registration.Services.OfType<TypedService>()))
            {
                container.Resolve(service.ServiceType);
            }

            return container;
        }

        /// <summary>
        /// Запускает плагин.
        /// </summary>
        public static IContainer RunPlugin(this IContainer container, IFrontPlugin plugin, CompositeDisposable subscription)
        {
            plugin.Run(container, subscription);
            return container;
        }
    }
}
