/*
 * Tests the plugin and SDK with the test class itself acting as iikoFront. It implements the
 * host's log, operation and keyboard interfaces and installs itself in PluginContext in its
 * constructor, which xUnit runs anew for each test. Log messages and menu or payment registrations
 * are recorded in lists, so each test can assert what was registered on start and withdrawn on
 * stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Autofac;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Extensions;
using ReactiveUI;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Splat;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// Плагин, запущенный iikoFront после проверки лицензии.
    /// </summary>
    public class PluginTests : ILog, IOperationService, IViewManager
    {
        private readonly List<string> _log = new List<string>();
        private readonly List<string> _registered = new List<string>();
        /// <summary>
        /// The PIN that the keyboard returns; null acts as a cancelled keyboard.
        /// </summary>
        private string _pin;

        public PluginTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        [Fact]
        public void StartAddsSettingsButtonAndStopRemovesIt()
        {
            // Starting the plugin must log nothing and add exactly one menu button; disposing it
            // must remove that button and log only the stop message.
            var plugin = new EntryPoint();
            Assert.Empty(_log);
            Assert.Equal(new[] { "Настройки плагина" }, _registered);

            plugin.Dispose();
            Assert.Empty(_registered);
            Assert.Equal(new[] { "Plugin stopped." }, _log);
        }

        [Fact]
        public void LoadFillsFieldsFromSavedConfigOrDefaults()
        {
            using (new EntryPoint())
            {
                var scope = Locator.Current.GetService<ILifetimeScope>();
                var viewModel = scope.Resolve<ExampleConfiguratorViewModel>(TypedParameter.From<IScreen>(null), TypedParameter.From<IViewManager>(this));
                var configuration = scope.Resolve<BaseConfigurationService<ExampleConfig>>();
                // Deleting the settings file makes the first load yield a new ExampleConfig's
                // defaults: null strings and false flags.
                File.Delete(Path.Combine(scope.Resolve<IGeneralConstantsService>().ConfigDirectory, "ExampleConfig.xml"));
                viewModel.LoadConfigCommand.Execute().Wait();
                Assert.Equal(new object[] { null, null, null, null, false, false, false }, Fields(viewModel));

                configuration.Save(new ExampleConfig { Server = "srv", Pincode = "12", Date = "01.12", PhoneNumber = "+7", CheckFirst = true, CheckSecond = true, DarkMode = true });
                viewModel.LoadConfigCommand.Execute().Wait();
                Assert.Equal(new object[] { "srv", "12", "01.12", "+7", true, true, true }, Fields(viewModel));
            }
        }

        [Fact]
        public void SaveIsAllowedOnlyWithAdminPin()
        {
            // Null stands for a cancelled keyboard, 0000 for a non-admin PIN, and 1234 for the one
            // PIN that IsAdmin accepts, so only the last returns true.
            foreach (var pin in new[] { null, "0000", "1234" })
            {
                _pin = pin;
                Assert.Equal(pin == "1234", ((IViewManager)this).CheckAdminPermission());
            }
        }

        [Fact]
        public void WorkersAndPaymentProcessorsStayRegisteredUntilStop()
        {
            var subscription = new CompositeDisposable();
            // Worker implements both IWorker and IPaymentProcessor, so both scans register it. The
            // payment registration adds one "payment" entry, and the worker registration is
            // disposed once with the subscription.
            new ContainerBuilder()
                .AddIiko()
                .AddAndRegisterWorkers(GetType().Assembly, subscription)
                .AddAndRegisterPaymentProcessors(GetType().Assembly, subscription)
                .Build();
            Assert.Equal(new[] { "payment" }, _registered);

            subscription.Dispose();
            Assert.Empty(_registered);
            Assert.Equal(1, Worker.Disposed);
        }

        private static object[] Fields(ExampleConfiguratorViewModel config)
        {
            return new object[] { config.Server, config.Pincode, config.Date, config.PhoneNumber, config.CheckFirst, config.CheckSecond, config.DarkMode };
        }

        void ILog.Info(string message) => _log.Add(message);

        void ILog.Warn(string message) => _log.Add(message);

        void ILog.Error(string message, Exception exception) => _log.Add(exception.ToString());

        IDisposable IOperationService.AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            _registered.Add(caption);
            return Disposable.Create(() => _registered.Remove(caption));
        }

        IDisposable IOperationService.RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            // Payment registrations reuse the menu recording under the caption "payment", so their
            // removal on dispose shows up in _registered.
            return ((IOperationService)this).AddButtonToPluginsMenu("payment", null);
        }

        IDisposable IOperationService.RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor) => Disposable.Empty;

        bool IOperationService.IsAdmin(string pin) => pin == "1234";

        string IViewManager.ShowKeyboard(string title, string initialText) => _pin;

        private sealed class Worker : IWorker, IPaymentProcessor
        {
            /// <summary>
            /// The counter is static, so it counts across both Worker instances; only the instance
            /// registered as IWorker is disposed through the subscription.
            /// </summary>
            public static int Disposed;

            public void Dispose() => Disposed++;
        }
    }
}
