/*
 * Upper-case START and END labels; the location type constants use mixed case.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Extremities
    {
        public const string START = "START";
        public const string END = "END";
    }
}
