/*
 * Declares one synchronous ping call, with no result, aimed at the geotechnical services.
 */
namespace Cydaria.Cobalt.App.Services.Pings
{
    public interface IPingsService
    {
        void PingGeotechnical();
    }
}
