/*
 * Expected exception whose NoGeometry format text receives the tolerance value, with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class NoGeometryException : ExpectedException
    {
        public NoGeometryException(int tolerance) : base(string.Format(Exceptions.NoGeometry, tolerance), 400) { }
    }
}
