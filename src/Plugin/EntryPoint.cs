/*
 * Builds the plugin's Autofac container when the host constructs this class and tears it down
 * again in Dispose. The constructor creates one shared CompositeDisposable and one FrontPlugin. It
 * passes both through a chain of builder extensions that scan the executing assembly, then builds
 * the container, hands it to PluginContext's locator and finishes with RunPlugin. Dispose works in
 * reverse: it stops the front plugin, disposes the container and then the shared subscription.
 * Each step sits in its own try block, so a failure in one step still lets the later ones run.
 * Finally it flushes Serilog.
 */
using System;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Plugin.App.Services;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;

namespace Plugin
{
    /// <summary>
    /// Класс, реализующий стартовую точку входа в плагин.
    /// Метод <see cref="EntryPoint"/> выполняется при запуске плагина.
    /// Метод <see cref="Dispose"/> выполняется при закрытии плагина.
    /// </summary>
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint: IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Assigned only if the whole builder chain in the constructor completes without throwing.
        /// </summary>
        private readonly IContainer _container;
        private readonly Sdk.Interfaces.IFrontPlugin _frontPlugin;
        /// <summary>
        /// Shared by the registration steps and RunPlugin as the collector of their subscriptions;
        /// Dispose releases it last, after the container.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable _subscription;

        /// <summary>
        /// Точка входа в плагин. 
        /// </summary>
        public EntryPoint()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Created before the chain because several chain steps and RunPlugin take it as an
                // argument.
                _subscription = new System.Reactive.Disposables.CompositeDisposable();
                _frontPlugin = new FrontPlugin();

                // The order matters: registrations come before Build, and SetContainerToLocator
                // runs before RunPlugin, so the container is available through the locator once
                // the plugin starts.
                _container = new ContainerBuilder()
                    .AddIiko()
                    .AddLogger(() => new LoggerConfiguration(), _frontPlugin.GetTags)
                    .AddAndRegisterWorkers(assembly, _subscription)
                    .AddAndRegisterHandlers(assembly, _subscription)
                    .AddPluginConfigurations(_frontPlugin)
                    .AddGeneralConstantsService<GeneralConstantsService>()
                    .AddAndRegisterPaymentProcessors(assembly, _subscription)
                    .AddAndRegisterChequeTaskProcessor(assembly, _subscription)
                    .RegisterScreens(assembly)
                    .RegisterServices(assembly)
                    .Build()
                    .SetContainerToLocator(Sdk.Wpf.PluginContext.SetContainer)
                    .SetReactiveLifetimeScope()
                    .CreateAllWithPrecreationAttribute()
                    .RunPlugin(_frontPlugin, _subscription);
            }
            catch (Exception ex)
            {
                // A setup failure is logged and not rethrown, so the constructor still returns,
                // and the fields set after the failing step stay unassigned.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Метод для закрытия плагина.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Stop runs first, while the container is still alive, so it can still resolve
                // services.
                _frontPlugin.Stop(_container);
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException exception)
            {
                // A COM object that has already been released is logged only as a warning, with
                // its message but no exception object, unlike other failures.
                PluginContext.Log.Warn(exception.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Runs even if Stop failed, because the previous block catches every exception.
            try
            {
                _container.Dispose();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException exception)
            {
                PluginContext.Log.Warn(exception.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            try
            {
                // Disposed after the container, which ends everything that was added to the shared
                // subscription.
                _subscription.Dispose();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException exception)
            {
                PluginContext.Log.Warn(exception.Message);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Serilog's static logger is flushed after all disposal steps, so messages logged
            // during teardown are still written; the final line goes to the host's own log
            // instead.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
