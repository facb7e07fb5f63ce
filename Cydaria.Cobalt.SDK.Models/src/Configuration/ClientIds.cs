/*
 * Four settable client identifier strings with no defaults; any not supplied stays null.
 */
namespace Cydaria.Cobalt.SDK.Models.Configuration
{
    public class ClientIds
    {
        public string GAD { get; set; }

        public string Migration { get; set; }

        public string Website { get; set; }

        public string TabletGAD { get; set; }
    }
}
