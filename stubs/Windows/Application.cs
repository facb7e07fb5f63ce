// Stand-in for the UWP Windows.UI.Xaml.Application: the host (in place of Windows) creates the app,
// calls Launch/Activate to hand it launch and protocol activations, and RaiseUnhandledException for
// an exception that reaches it.
using System;
using Windows.ApplicationModel.Activation;

namespace Windows.UI.Xaml
{
    public delegate void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e);

    public class Application
    {
        public static Application Current { get; private set; }

        public event UnhandledExceptionEventHandler UnhandledException;

        public Application()
        {
            Current = this;
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        protected virtual void OnActivated(IActivatedEventArgs args)
        {
        }

        /// <summary>Launches the app, as Windows does when the user starts it.</summary>
        public void Launch(string arguments = "")
        {
            OnLaunched(new LaunchActivatedEventArgs(arguments));
        }

        /// <summary>Hands the app an activation other than a launch (e.g. a protocol activation).</summary>
        public void Activate(IActivatedEventArgs args)
        {
            if (args is LaunchActivatedEventArgs launchArgs)
                OnLaunched(launchArgs);
            else
                OnActivated(args);
        }

        /// <summary>Hands the app a URI of its own protocol, as Windows does when such a URI is opened.</summary>
        public void ActivateProtocol(Uri uri)
        {
            Activate(new ProtocolActivatedEventArgs(uri));
        }

        /// <summary>Raises UnhandledException for an exception that reached the host; returns whether a handler handled it.</summary>
        public bool RaiseUnhandledException(Exception exception)
        {
            var args = new UnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class UnhandledExceptionEventArgs : EventArgs
    {
        public UnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
            Message = exception?.Message;
        }

        public Exception Exception { get; }

        public string Message { get; }

        public bool Handled { get; set; }
    }
}
