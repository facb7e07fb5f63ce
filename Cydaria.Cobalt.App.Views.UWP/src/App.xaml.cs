using Cydaria.Cobalt.App.Services.Camera;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.InternetConnection;
using Cydaria.Cobalt.App.Views.UWP.Services;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Uap.Core;
using MvvmCross.Platforms.Uap.Views;
using MvvmCross.ViewModels;
using System;
using Windows.ApplicationModel.Activation;
using Cydaria.Cobalt.App.ViewModels;
using Windows.Storage;
using Windows.System;
using Windows.UI.Xaml;
using System.Web;

// The Blank App template is documented at https://go.microsoft.com/fwlink/?LinkId=402347&clcid=0x409

namespace Cydaria.Cobalt.App.Views.UWP
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    /// 
    public sealed partial class App : UWPApp
    {
        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        /// 
        public App() : base()
        {
            InitializeComponent();
            // Logs any exception that reaches the XAML layer; e.Handled is left false, so the app
            // still terminates afterwards.
            Current.UnhandledException += Handle_UnhandledException;
        }


        protected override void OnActivated(IActivatedEventArgs args)
        {
            // Only protocol activations carry the sign-in redirect; other activation kinds are
            // ignored here.
            if (args.Kind == ActivationKind.Protocol)
            {

                ProtocolActivatedEventArgs protocolArgs = (ProtocolActivatedEventArgs)args;

                // Uri.Query includes the leading '?', which ParseQueryString skips; the values
                // come back URL-decoded.
                var result = HttpUtility.ParseQueryString(protocolArgs.Uri.Query);

                // Null when the redirect has no "code" parameter, and the null is passed on
                // unchanged.
                string authcode = result["code"];

                // Hands the code to whatever callback CoreApp holds at this moment; nothing here
                // checks that one has been set.
                CoreApp.CodeReturnedCallback.OnAuthorisationCodeReturned(authcode);
            }
        }

        

        private void Handle_UnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(nameof(App)).Fatal("Unhandled Exception: {0}", e.Message);
        }

    }
}
