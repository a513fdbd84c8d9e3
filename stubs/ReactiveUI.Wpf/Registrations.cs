// Stand-in for ReactiveUI.WPF: only the view activation that ReactiveUI loads from this assembly by name.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI.Wpf
{
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
        }
    }

    /// <summary>
    /// Activates a FrameworkElement view on Loaded and deactivates it on Unloaded.
    /// </summary>
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view)
        {
            return typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;
        }

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            return Observable.Merge(
                Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true),
                Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false));
        }
    }
}
