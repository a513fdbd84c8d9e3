// Stand-in for iikoFront, the host that loads the plugin. Only its licence check is kept:
// the licence server stand-in refuses every module, so the plugin is never started here.
using System;
using System.Reflection;
using Resto.Front.Api.Attributes;

namespace FrontHost
{
    internal static class Program
    {
        private static void Main()
        {
            var moduleId = typeof(Plugin.EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            Console.WriteLine(IsGranted(moduleId)
                ? $"Licence module {moduleId} is granted."
                : $"Licence module {moduleId} is not granted: the plugin is not started.");
        }

        /// <summary>
        /// Licence server stand-in: always refuses.
        /// </summary>
        private static bool IsGranted(int moduleId)
        {
            return false;
        }
    }
}
