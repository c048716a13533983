/*
 * Static gateway that resolves platform, version and branding services from a shared
 * ServiceProvider on every property access; nothing is cached, so each read returns whatever the
 * container currently supplies.
 */
using Microsoft.Extensions.DependencyInjection;
using SymeMex.Branding;
using SymeMex.Platform;

namespace SymeMex
{
    public static class AppData
    {
        /// <summary>
        /// Must be assigned before any property is read, or every property throws;
        /// GetRequiredService also throws if the requested service was never registered.
        /// </summary>
        public static ServiceProvider DIContainer;

        /// <summary>
        /// Platform, OSVersion and DataFolder each fetch IDevice anew and call it, so values follow
        /// the registered device at that moment.
        /// </summary>
        public static DeviceType Platform => DIContainer.GetRequiredService<IDevice>().GetDeviceType();
        public static int OSVersion => DIContainer.GetRequiredService<IDevice>().GetOSVersionNumber();
        public static string DataFolder => DIContainer.GetRequiredService<IDevice>().DataFolder();
        public static string Version => DIContainer.GetRequiredService<IAppVersion>().GetVersion();
        public static string JSIVersion => DIContainer.GetRequiredService<IAppVersion>().GetJSIVersion();
        public static int Build => DIContainer.GetRequiredService<IAppVersion>().GetBuild();
        public static IBattery Battery => DIContainer.GetRequiredService<IBattery>();
        public static IDevice Device => DIContainer.GetRequiredService<IDevice>();
        public static INetwork Network => DIContainer.GetRequiredService<INetwork>();
        public static IAudioService AudioService => DIContainer.GetRequiredService<IAudioService>();
        public static IKeyboardHelper KeyboardHelper => DIContainer.GetRequiredService<IKeyboardHelper>();
        public static IBrand Branding => DIContainer.GetRequiredService<IBrand>();
    }
}
