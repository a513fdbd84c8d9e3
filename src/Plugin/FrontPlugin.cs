using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using Plugin.Sdk.Interfaces;
using Module = Autofac.Module;

namespace Plugin
{
    /// <inheritdoc />
    public class FrontPlugin: IFrontPlugin
    {
        /// <inheritdoc />
        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <inheritdoc />
        public void Configuration(ContainerBuilder builder)
        {
            builder.Register(context => new CachingService())
                .As<IAppCache>()
                .SingleInstance();
        }

        /// <inheritdoc />
        public void Run(IContainer container, CompositeDisposable subscription) { }

        /// <inheritdoc />
        public void Stop(IContainer container) { }
    }
}
