// Stand-in for MvvmCross: the static entry point to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;

        /// <summary>The container; a setup run starts a new one.</summary>
        public static IMvxIoCProvider IoCProvider
        {
            get => _ioCProvider ??= new MvxIoCContainer();
            internal set => _ioCProvider = value;
        }
    }
}
