/*
 * Declares a contract to check network connectivity and to start or stop handling connection
 * changes.
 */
namespace Cydaria.Cobalt.App.Services.InternetConnection
{
    public interface IInternetConnectionService
    {
        bool IsNetworkConnected();
        void NetworkConnectionChanged();
        void NetworkConnectionChangedUnsubscribe();
    }
}
