// Stand-in for the UWP Windows.UI.Core.SystemNavigationManager: there is no title bar, so the view's
// back button visibility is only held (the host may read it).
namespace Windows.UI.Core
{
    public enum AppViewBackButtonVisibility
    {
        Visible = 0,
        Collapsed = 1
    }

    public sealed class SystemNavigationManager
    {
        private static readonly SystemNavigationManager CurrentView = new SystemNavigationManager();

        public static SystemNavigationManager GetForCurrentView() => CurrentView;

        public AppViewBackButtonVisibility AppViewBackButtonVisibility { get; set; }
    }
}
