/*
 * Supplies the plugin-specific hooks that the SDK startup calls. It adds no log tags, registers a
 * LazyCache CachingService as the single IAppCache, and adds a plugin-menu button that opens the
 * settings screen. Stop does nothing.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.Extensions;
using Module = Autofac.Module;

namespace Plugin
{
    /// <inheritdoc />
    public class FrontPlugin: IFrontPlugin
    {
        /// <inheritdoc />
        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            // No extra tags are added to log events; a new empty dictionary is returned on each
            // call.
            return new Dictionary<string, string>();
        }

        /// <inheritdoc />
        public void Configuration(ContainerBuilder builder)
        {
            // SingleInstance makes every resolution of IAppCache share one cache object.
            builder.Register(context => new CachingService())
                .As<IAppCache>()
                .SingleInstance();
        }

        /// <inheritdoc />
        public void Run(IContainer container, CompositeDisposable subscription)
        {
            // The handle returned for the menu button is added to the shared subscription, so
            // disposing that subscription in EntryPoint.Dispose removes the button.
            subscription.Add(container.Resolve<Resto.Front.Api.IOperationService>()
                .AddButtonToPluginsMenu("Настройки плагина", viewManager => container.ShowScreen<ExampleConfiguratorViewModel>(viewManager)));
        }

        /// <inheritdoc />
        public void Stop(IContainer container) { }
    }
}
