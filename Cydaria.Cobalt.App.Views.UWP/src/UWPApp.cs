/*
 * Connects the UWP shell to MvvmCross. UWPApp pairs the AppSetup platform setup with the shared
 * CoreApp. AppSetup builds CoreApp with the local app-data folder as its root path and a login
 * action that opens the given URL in the default browser. It also registers the platform services
 * as lazily built singletons and picks NLog for logging.
 */
using Cydaria.Cobalt.App.Services.Camera;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.InternetConnection;
using Cydaria.Cobalt.App.Views.UWP.Services;
using Cydaria.Cobalt.App.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Uap.Core;
using MvvmCross.Platforms.Uap.Views;
using MvvmCross.ViewModels;
using System;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using System.Web;


namespace Cydaria.Cobalt.App.Views.UWP
{
    public abstract class UWPApp : MvxApplication<AppSetup, CoreApp>
    {
        protected UWPApp()
        {
        }
    }

    public class AppSetup : MvxWindowsSetup<CoreApp>
    {
        /// <summary>
        /// The lambda captures this setup instance, so CoreApp can start a login without knowing
        /// anything about UWP.
        /// </summary>
        protected override IMvxApplication CreateApp()
            => new CoreApp() { MasterPath = ApplicationData.Current.LocalFolder.Path, AuthenticationAction = new Action<string>((loginUrl) => Authenticate(loginUrl)) };

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            // Lazy registration builds each service on its first resolve and shares that one
            // instance afterwards.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IInternetConnectionService, InternetConnectionService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICameraService, CameraService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFilesService, FilesService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFilesServiceFactory, FilesServiceFactory>();
        }

        public override MvxLogProviderType GetDefaultLogProviderType() => MvxLogProviderType.NLog;

        public void Authenticate(string loginUrl)
        {
            // The launch task is discarded, so Authenticate returns without waiting for the
            // browser to open.
            _ = Launcher.LaunchUriAsync(new Uri(loginUrl));
        }
    }
}
