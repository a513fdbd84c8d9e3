/*
 * Hosts routed view models in one window: each new non-null current view model of the router is
 * matched to its view through ViewLocator, and that view becomes the window's content.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>
    /// Окно плагина, показывающее представление текущей модели маршрутизатора.
    /// </summary>
    public class AppRouterScreen : ReactiveObject, IScreen
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AppRouterScreen()
        {
            Router.CurrentViewModel
                .Where(viewModel => viewModel != null)
                .Subscribe(viewModel =>
                {
                    // ViewLocator looks views up through the Splat locator, which receives the
                    // container's IViewFor<> registrations when PluginContext.SetContainer runs.
                    var view = ViewLocator.Current.ResolveView(viewModel);
                    view.ViewModel = viewModel;
                    View.Content = view;
                });
        }

        /// <inheritdoc />
        public RoutingState Router { get; } = new RoutingState();

        /// <summary>
        /// Окно.
        /// </summary>
        public Window View { get; } = new Window { SizeToContent = SizeToContent.WidthAndHeight };
    }
}
