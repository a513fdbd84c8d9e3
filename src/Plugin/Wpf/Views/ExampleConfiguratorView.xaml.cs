/*
 * WPF code-behind for the settings form. It exposes its view model through a dependency property
 * and applies the theme from ResourceService when one is registered. On activation it two-way
 * binds the inputs, maps DarkMode onto two radio buttons, binds the Save and Close buttons, and
 * hides the view while a save is running. When the control loads, it gives the input controls the
 * view model's ViewManager and then starts loading the config.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Converters;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views
{
    /// <summary>
    /// Представление проброса произвольных настроек плагина.
    /// </summary>
    public partial class ExampleConfiguratorView : IViewFor<ExampleConfiguratorViewModel>
    {
        /// <summary>
        /// Свойство, привязки общей модели представления представления.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty =
            System.Windows.DependencyProperty.Register("ViewModel", typeof(ExampleConfiguratorViewModel), typeof(ExampleConfiguratorView));

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ExampleConfiguratorView()
        {
            // The named controls used in the bindings exist only after InitializeComponent.
            InitializeComponent();

            // The bindings made in OnActivation are disposed when the view deactivates and
            // recreated on the next activation.
            this.WhenActivated(OnActivation);
            
            // If there is no locator or no registered ResourceService, the theme is simply not
            // applied.
            Locator.Current?.GetService<ResourceService>()?.SetTheme(Resources);
        }
        
        /// <summary>
        /// Общая модель представления представления.
        /// </summary>
        public ExampleConfiguratorViewModel ViewModel
        {
            get => (ExampleConfiguratorViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Общая модель представления представления.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Assigning an object of any other type throws InvalidCastException.
            set => ViewModel = (ExampleConfiguratorViewModel) value;
        }

        /// <summary>
        /// Обработчик привязки данных и команд.
        /// </summary>
        /// <param name="disposable">Дочерняя жиспоузабл.</param>
        private void OnActivation(CompositeDisposable disposable)
        {
            // Two-way binding: typing in the input updates the view model, and LoadConfig's
            // assignments update the input.
            this.Bind(ViewModel, x => x.Server, x => x.ServerInput.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Pincode, x => x.PincodeInput.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.Date, x => x.DateInput.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.PhoneNumber, x => x.PhoneNumberInput.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.CheckFirst, x => x.CheckFirst.IsChecked).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.CheckSecond, x => x.CheckSecond.IsChecked).DisposeWith(disposable);
            // DarkRadio mirrors DarkMode directly; an unset (null) IsChecked is read back as true,
            // so DarkMode becomes true.
            this.Bind(ViewModel, x => x.DarkMode, x => x.DarkRadio.IsChecked, x => x, x => x ?? true).DisposeWith(disposable);
            // LightRadio shows the inverse. DarkMode true gives LightRadio false, and LightRadio
            // true gives DarkMode false. A null IsChecked becomes !(true), which sets DarkMode to
            // false.
            this.Bind(ViewModel, x => x.DarkMode, x => x.LightRadio.IsChecked, x => !x, x => !(x ?? true)).DisposeWith(disposable);
            this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.ContinueButton).DisposeWith(disposable);
            // While SaveConfigCommand is running, IsExecuting is true and the converter sets the
            // whole view's Visibility from it; it changes again when the save ends.
            this.WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
                .BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter())
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton).DisposeWith(disposable);
        }

        /// <summary>
        /// Загрузка данных формы
        /// </summary>
        /// <param name="sender">Объект вызова события.</param>
        /// <param name="e">Информация о событии.</param>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The input controls receive the ViewManager here, in the Loaded handler; the handler
            // relies on ViewModel having been set before the control loads.
            ServerInput.ViewManager = ViewModel!.ViewManager;
            PincodeInput.ViewManager = ViewModel!.ViewManager;
            DateInput.ViewManager = ViewModel!.ViewManager;
            PhoneNumberInput.ViewManager = ViewModel!.ViewManager;
            // The load is started without being awaited and with no cancellation; its errors
            // surface through LoadConfigCommand.ThrownExceptions, which the view model logs.
            ViewModel!.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }
    }
}
