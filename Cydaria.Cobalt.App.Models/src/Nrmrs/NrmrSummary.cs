/*
 * Flat display row where Frequency and its unit are strings, and IsToBeConfirmed may be null.
 */
namespace Cydaria.Cobalt.App.Models.Nrmrs
{
    public class NrmrSummary
    {
        public int ID { get; set; }
        public string Type { get; set; }
        public string Frequency { get; set; }
        public string FrequencyUnit { get; set; }
        public bool? IsToBeConfirmed { get; set; }
    }
}
