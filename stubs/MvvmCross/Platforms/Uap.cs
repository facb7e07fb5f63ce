// Stand-in for MvvmCross.Platforms.Uap: the setup base class (builds the container, registers
// the log provider and navigation service, runs InitializeFirstChance, CreateApp and the app's
// Initialize) and the application base class that runs the setup and the app start on launch.
using System;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Uap.Core;
using MvvmCross.ViewModels;
using Windows.ApplicationModel.Activation;

namespace MvvmCross.Platforms.Uap.Core
{
    public abstract class MvxWindowsSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        /// <summary>Runs the setup once, in the order MvvmCross does, with a new container.</summary>
        public void Initialize()
        {
            var ioCProvider = new MvxIoCContainer();
            Mvx.IoCProvider = ioCProvider;
            // Every provider type (GetDefaultLogProviderType) writes to the console.
            ioCProvider.RegisterSingleton<IMvxLogProvider>(new MvxConsoleLogProvider());
            ioCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(ioCProvider));
            InitializeFirstChance();
            var app = CreateApp();
            ioCProvider.RegisterSingleton(app);
            app.Initialize();
        }

        protected virtual IMvxApplication CreateApp() => new TApplication();

        protected virtual void InitializeFirstChance()
        {
        }

        public virtual MvxLogProviderType GetDefaultLogProviderType() => MvxLogProviderType.Console;
    }
}

namespace MvvmCross.Platforms.Uap.Views
{
    public abstract class MvxApplication<TMvxUapSetup, TApplication> : Windows.UI.Xaml.Application
        where TMvxUapSetup : MvxWindowsSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        private bool _started;

        /// <summary>
        /// The first launch runs the setup and then the app start; a later launch finds the app
        /// running. An exception of the start goes to UnhandledException.
        /// </summary>
        protected override async void OnLaunched(LaunchActivatedEventArgs activationArgs)
        {
            base.OnLaunched(activationArgs);
            if (_started)
                return;
            _started = true;
            try
            {
                new TMvxUapSetup().Initialize();
                await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }
    }
}
