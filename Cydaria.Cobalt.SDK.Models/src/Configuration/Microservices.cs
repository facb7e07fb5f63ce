/*
 * One settable string per service name, thirteen in all, with no defaults or validation. Each
 * value is read exactly as supplied, so an unset entry is null and callers must check it before
 * building a request from it.
 */
namespace Cydaria.Cobalt.SDK.Models.Configuration
{
    public class Microservices
    {
        public string Emails { get; set; }

        public string ExploratoryLocationsDatabase { get; set; }

        public string Files { get; set; }

        public string Gateway { get; set; }

        public string Geotechnical { get; set; }

        public string Logs { get; set; }

        public string Maps { get; set; }

        public string Network { get; set; }

        public string Notifications { get; set; }

        public string Permissions { get; set; }

        public string Reports { get; set; }

        public string Tokens { get; set; }

        public string Users { get; set; }
    }
}
