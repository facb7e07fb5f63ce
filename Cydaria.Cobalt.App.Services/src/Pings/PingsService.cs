/*
 * Sends a ping through the geotechnical ping data service and only logs a failure.
 */
using Cydaria.Cobalt.SDK.Geotechnical.Ping;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.Pings
{
    public class PingsService : IPingsService
    {
        private readonly IPingDataService _pingDataService;
        private readonly IMvxLog _log;

        public PingsService(IPingDataService pingDataService,
                            IMvxLogProvider logProvider)
        {
            _pingDataService = pingDataService;
            _log = logProvider.GetLogFor<PingsService>();
        }

        public void PingGeotechnical()
        {
            try
            {
                // Exceptions are caught and not rethrown, so the caller gets no sign of a failed
                // ping beyond the log entry.
                _pingDataService.GetPing();
            }
            catch (System.Exception ex)
            {
                _log.Error(ex, $"Failed to log in: {ex.Message}");
            }
        }
    }
}
