// Stand-in for the UWP Windows.ApplicationModel.Activation arguments that Windows hands an app on
// launch and on activation (here the host and Windows.System.Launcher hand them).
using System;

namespace Windows.ApplicationModel.Activation
{
    public enum ActivationKind
    {
        Launch = 0,
        Protocol = 4
    }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
    }

    public class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        public LaunchActivatedEventArgs(string arguments)
        {
            Arguments = arguments ?? "";
        }

        public ActivationKind Kind => ActivationKind.Launch;

        public string Arguments { get; }
    }

    public class ProtocolActivatedEventArgs : IActivatedEventArgs
    {
        public ProtocolActivatedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public ActivationKind Kind => ActivationKind.Protocol;

        public Uri Uri { get; }
    }
}
