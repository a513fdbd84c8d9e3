/*
 * Backs the plugin settings form for ExampleConfig. LoadConfig reads the stored config on the
 * main-thread scheduler and copies each field into a reactive property that the view binds to.
 * SaveConfig runs on a worker task. If the admin check passes, it writes a new ExampleConfig built
 * from those properties and closes the window through the view's Dispatcher. Otherwise it shows an
 * error notification and leaves the form open. Exceptions from both commands are sent to the
 * logger.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Plugin.App.Models;
using Plugin.App.Wpf.Views;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Wpf.ViewModels
{
    /// <summary>
    /// Модель представления проброса произвольных настроек плагина.
    /// </summary>
    public class ExampleConfiguratorViewModel: ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Holds the subscriptions to the commands' ThrownExceptions streams.
        /// </summary>
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly Sdk.Services.BaseConfigurationService<ExampleConfig> _configurationService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Last config returned by LoadConfig; SaveConfig builds a fresh ExampleConfig and does not
        /// modify this object.
        /// </summary>
        private ExampleConfig _config;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="logger">Сервис логгирования.</param>
        /// <param name="configurationService">Сервис настроек плагина.</param>
        /// <param name="screen">Контейнер вкладок окна.</param>
        /// <param name="viewManager">Менеджер представлений окна.</param>
        /// <param name="dialogService">Сервис диалогов.</param>
        public ExampleConfiguratorViewModel(ILogger logger,
            Sdk.Services.BaseConfigurationService<ExampleConfig> configurationService,
            IScreen screen,
            IViewManager viewManager,
            IDialogService dialogService)
        {
            HostScreen = screen;
            ViewManager = viewManager;
            _configurationService = configurationService;
            _dialogService = dialogService;
            _logger = logger;
            // CreateFromObservable calls the method again on every Execute, so each run starts a
            // new load or save.
            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);
            
            _disposables = new CompositeDisposable();
            // Subscribing to ThrownExceptions sends a failed load to the logger instead of
            // ReactiveUI's default exception handler.
            _disposables.Add(LoadConfigCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
            // Same routing for save failures, for example an exception thrown by Save or by the
            // admin check.
            _disposables.Add(SaveConfigCommand.ThrownExceptions.Subscribe(ex =>
            {
                _logger.Error(ex, ex.Message);
            }));
        }

        /// <summary>
        /// Сервер.
        /// </summary>
        [Reactive]
        public string Server { get; set; }

        /// <summary>
        /// Пинкод.
        /// </summary>
        [Reactive]
        public string Pincode { get; set; }

        /// <summary>
        /// Дата.
        /// </summary>
        [Reactive]
        public string Date { get; set; }

        /// <summary>
        /// Телефон.
        /// </summary>
        [Reactive]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Чекбокс 1.
        /// </summary>
        [Reactive]
        public bool CheckFirst { get; set; }

        /// <summary>
        /// Чекбокс 2.
        /// </summary>
        [Reactive]
        public bool CheckSecond { get; set; }

        /// <summary>
        /// Тема установлена в тёмный.
        /// </summary>
        [Reactive]
        public bool DarkMode { get; set; }

        /// <summary>
        /// Dispatcher.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;
            
        /// <summary>
        /// Маршрутный аргумент.
        /// </summary>
        public string UrlPathSegment => nameof(ExampleConfiguratorView);

        /// <summary>
        /// Контейнер вкладок окна.
        /// </summary>
        public IScreen HostScreen { get; }

        /// <summary>
        /// Менеджер представлений окна.
        /// </summary>
        public IViewManager ViewManager { get; }
            
        /// <summary>
        /// Команда загрузки настроек.
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }

        /// <summary>
        /// Команда сохранения настроек.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        /// <summary>
        /// Команда закрытия окна.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);
        
        /// <summary>
        /// Обработчик события <see cref="LoadConfigCommand"/> генерируемая командой <see cref="LoadConfigCommand"/>.
        /// Загружает настройки плагина.
        /// </summary>
        public IObservable<Unit> LoadConfig()
        {
            // The load runs on RxApp.MainThreadScheduler, so the property setters below raise
            // change notifications on the UI thread that the bound controls live on.
            return Observable.Start(() =>
                {
                    // Every displayed field is refreshed from this one Get call; the setters below
                    // overwrite any unsaved edits.
                    _config = _configurationService.Get();
                    Server = _config.Server;
                    Pincode = _config.Pincode;
                    Date = _config.Date;
                    PhoneNumber = _config.PhoneNumber;
                    CheckFirst = _config.CheckFirst;
                    CheckSecond = _config.CheckSecond;
                    DarkMode = _config.DarkMode;
                }, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Обработчик события <see cref="SaveConfigCommand"/> генерируемая командой <see cref="SaveConfigCommand"/>.
        /// Сохраняет настройки плагина.
        /// </summary>
        public IObservable<Unit> SaveConfig()
        {
            // The save runs on a thread-pool task through Task.Factory.StartNew, keeping the UI
            // thread free while the admin check and Save run; the command's completion is
            // delivered on the main-thread scheduler.
            return Observable.StartAsync(() =>
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // Nothing is stored unless ViewManager.CheckAdminPermission returns true.
                    if (ViewManager.CheckAdminPermission())
                    {
                        // Values are taken from the bound properties as they are at this moment,
                        // not from _config.
                        _configurationService.Save(new ExampleConfig
                        {
                            Server = Server,
                            Pincode = Pincode,
                            Date = Date,
                            PhoneNumber = PhoneNumber,
                            CheckFirst = CheckFirst,
                            CheckSecond = CheckSecond,
                            DarkMode = DarkMode
                        });

                        // This code runs on a worker thread, so closing the window has to be
                        // marshalled to the view's UI thread through Dispatcher.Invoke.
                        Dispatcher.Invoke(() => (HostScreen as AppRouterScreen).View.Close());
                    }
                    else
                    {
                        // The notification is also shown through the Dispatcher; the window stays
                        // open so the user can try again.
                        Dispatcher.Invoke(() => _dialogService.ShowNotification("Ошибка",
                            "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.", "Назад"));
                    }
                }), RxApp.MainThreadScheduler);
        }
    }
}
