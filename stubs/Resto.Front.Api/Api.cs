// Stand-in for the iikoFront API (Resto.Front.Api): only the members the plugin calls.
// Interfaces only: iikoFront implements them and sets PluginContext.
using System;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message, Exception exception);
    }

    public interface IPaymentProcessor
    {
    }

    public interface IChequeTaskProcessor
    {
    }

    public interface IOperationService
    {
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);

        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);

        IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor);

        bool IsAdmin(string pin);
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        /// <returns>The text entered, or null when the keyboard was cancelled.</returns>
        string ShowKeyboard(string title, string initialText);
    }
}
