/*
 * Expected exception whose NoNetworkSegments format text receives the tolerance value, with code
 * 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class NoNetworkSegmentsException : ExpectedException
    {
        public NoNetworkSegmentsException(int tolerance) : base(string.Format(Exceptions.NoNetworkSegments, tolerance), 400) { }
    }
}
