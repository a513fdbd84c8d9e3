/*
 * Wires WPF screens into Autofac and shows them. Views are registered under their IViewFor<>
 * interface and routable view models as themselves. ShowScreen resolves a view model against a
 * fresh AppRouterScreen and shows that screen's window modally.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Extensions
{
    /// <summary>
    /// Экраны плагина.
    /// </summary>
    public static class ScreenExtensions
    {
        /// <summary>
        /// Регистрирует представления, модели представлений и службы окон сборки.
        /// </summary>
        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            var types = BuilderExtensions.GetLoadableTypes(assembly);
            foreach (var type in types)
            {
                var view = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IViewFor<>));
                if (view != null)
                {
                    builder.RegisterType(type).As(view);
                }
            }

            builder.RegisterTypes(types.Where(typeof(IRoutableViewModel).IsAssignableFrom).ToArray())
                .AsSelf();
            builder.RegisterType<DialogService>()
                .As<IDialogService>()
                .SingleInstance();
            builder.RegisterType<ResourceService>()
                .SingleInstance();
            return builder;
        }

        /// <summary>
        /// Показывает модель представления <typeparamref name="TViewModel"/> в модальном окне.
        /// </summary>
        public static void ShowScreen<TViewModel>(this IContainer container, IViewManager viewManager) where TViewModel : IRoutableViewModel
        {
            var screen = new AppRouterScreen();
            // The screen and the host's view manager are passed as typed parameters, so the view
            // model's constructor receives them without either being registered in the container.
            var viewModel = container.Resolve<TViewModel>(TypedParameter.From<IScreen>(screen), TypedParameter.From(viewManager));
            // Navigating sets the router's current view model, and AppRouterScreen's subscription
            // then puts the matching view into the window before ShowDialog blocks until the
            // window closes.
            screen.Router.Navigate.Execute(viewModel).Subscribe();
            screen.View.ShowDialog();
        }

        /// <summary>
        /// Запрашивает пин-код и проверяет, что он администраторский.
        /// </summary>
        public static bool CheckAdminPermission(this IViewManager viewManager)
        {
            var pin = viewManager.ShowKeyboard("Пин-код администратора", string.Empty);
            // A cancelled keyboard returns null and an empty entry is refused here, so the host's
            // IsAdmin is asked only about a non-empty PIN.
            return !string.IsNullOrEmpty(pin) && Resto.Front.Api.PluginContext.Operations.IsAdmin(pin);
        }
    }
}
