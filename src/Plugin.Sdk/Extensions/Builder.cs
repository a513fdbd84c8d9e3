/*
 * Collects the Autofac registrations that a plugin composes at startup. Every assembly scan goes
 * through GetLoadableTypes, which keeps only concrete classes. The AddAndRegister methods make
 * scanned classes singletons that are created as soon as the container is built. Each activation
 * adds an IDisposable to the caller's CompositeDisposable, so disposing that one object disposes
 * workers and handlers and disposes what iikoFront returned for each processor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin.Sdk.Extensions.Builder
{
    /// <summary>
    /// Регистрации SDK в построителе контейнера.
    /// </summary>
    public static class BuilderExtensions
    {
        /// <summary>
        /// Регистрирует службы iikoFront.
        /// </summary>
        public static ContainerBuilder AddIiko(this ContainerBuilder builder)
        {
            // The lambda reads PluginContext.Operations at resolve time, so the host must set it
            // before the first resolve; ExternallyOwned keeps container disposal away from the
            // host's object.
            builder.Register(context => PluginContext.Operations)
                .As<IOperationService>()
                .ExternallyOwned();
            return builder;
        }

        /// <summary>
        /// Регистрирует логгер, пишущий в Logs/plugin.log папки настроек, с тегами плагина.
        /// </summary>
        public static ContainerBuilder AddLogger(this ContainerBuilder builder,
            Func<LoggerConfiguration> configuration,
            Func<IComponentContext, Dictionary<string, string>> tags)
        {
            builder.Register(context =>
                {
                    var logger = configuration();
                    // Tags are requested with the component context, so a plugin's GetTags can
                    // resolve other services; each tag becomes a property on every log event.
                    foreach (var tag in tags(context))
                    {
                        logger.Enrich.WithProperty(tag.Key, tag.Value);
                    }

                    var directory = context.Resolve<IGeneralConstantsService>().ConfigDirectory;
                    // The created logger also replaces the global Serilog Log.Logger, so static
                    // Log calls write to the same file; SingleInstance means this happens once.
                    return Log.Logger = logger.WriteTo.File(Path.Combine(directory, "Logs", "plugin.log")).CreateLogger();
                })
                .As<ILogger>()
                .SingleInstance();
            return builder;
        }

        /// <summary>
        /// Регистрирует фоновые обработчики сборки.
        /// </summary>
        public static ContainerBuilder AddAndRegisterWorkers(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            // Workers and handlers are themselves IDisposable, so the callback returns the
            // instance and disposing the subscription disposes it.
            return builder.AddAndRegister<IWorker>(assembly, subscription, (context, worker) => worker);
        }

        /// <summary>
        /// Регистрирует обработчики событий сборки.
        /// </summary>
        public static ContainerBuilder AddAndRegisterHandlers(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            return builder.AddAndRegister<IHandler>(assembly, subscription, (context, handler) => handler);
        }

        /// <summary>
        /// Регистрирует платёжные системы сборки в iikoFront.
        /// </summary>
        public static ContainerBuilder AddAndRegisterPaymentProcessors(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            // The IDisposable returned by RegisterPaymentSystem is kept, so disposing the
            // subscription disposes the host's registration of the processor.
            return builder.AddAndRegister<IPaymentProcessor>(assembly, subscription,
                (context, processor) => context.Resolve<IOperationService>().RegisterPaymentSystem(processor));
        }

        /// <summary>
        /// Регистрирует обработчики чековых заданий сборки в iikoFront.
        /// </summary>
        public static ContainerBuilder AddAndRegisterChequeTaskProcessor(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            return builder.AddAndRegister<IChequeTaskProcessor>(assembly, subscription,
                (context, processor) => context.Resolve<IOperationService>().RegisterChequeTaskProcessor(processor));
        }

        /// <summary>
        /// Добавляет регистрации плагина и сервис его настроек.
        /// </summary>
        public static ContainerBuilder AddPluginConfigurations(this ContainerBuilder builder, IFrontPlugin plugin)
        {
            // The plugin's own registrations are added first. The open generic then gives one
            // shared instance per settings type, for example
            // BaseConfigurationService<ExampleConfig>.
            plugin.Configuration(builder);
            builder.RegisterGeneric(typeof(BaseConfigurationService<>))
                .SingleInstance();
            return builder;
        }

        /// <summary>
        /// Регистрирует общие константы плагина.
        /// </summary>
        public static ContainerBuilder AddGeneralConstantsService<T>(this ContainerBuilder builder) where T : IGeneralConstantsService
        {
            builder.RegisterType<T>()
                .As<IGeneralConstantsService>()
                .SingleInstance();
            return builder;
        }

        /// <summary>
        /// Регистрирует классы сборки, чьё имя оканчивается на Service.
        /// </summary>
        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            // Matching is by class name only: a class named OrderService is registered as itself
            // and as every interface it implements.
            builder.RegisterTypes(GetLoadableTypes(assembly).Where(type => type.Name.EndsWith("Service")).ToArray())
                .AsSelf()
                .AsImplementedInterfaces();
            return builder;
        }

        /// <summary>
        /// Классы сборки, которые удаётся загрузить.
        /// </summary>
        public static Type[] GetLoadableTypes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // When some types fail to load, the exception still carries the type array, with
                // null in place of each failed type; the filter below drops those nulls.
                types = exception.Types;
            }

            return types.Where(type => type != null && type.IsClass && !type.IsAbstract).ToArray();
        }

        private static ContainerBuilder AddAndRegister<T>(this ContainerBuilder builder, Assembly assembly,
            CompositeDisposable subscription, Func<IComponentContext, T, IDisposable> register)
        {
            // AutoActivate creates each singleton during Build. OnActivated then passes the
            // instance to register and adds the returned IDisposable to the subscription. A class
            // that two of these calls find gets two separate registrations.
            builder.RegisterTypes(GetLoadableTypes(assembly).Where(typeof(T).IsAssignableFrom).ToArray())
                .As<T>()
                .SingleInstance()
                .AutoActivate()
                .OnActivated(args => subscription.Add(register(args.Context, (T)args.Instance)));
            return builder;
        }
    }
}
