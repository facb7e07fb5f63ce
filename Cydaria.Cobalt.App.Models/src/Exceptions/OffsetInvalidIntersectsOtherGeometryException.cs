/*
 * Expected exception carrying the OffsetInvalidIntersectsOtherGeometry text, formatted without
 * arguments, with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class OffsetInvalidIntersectsOtherGeometryException : ExpectedException
    {
        public OffsetInvalidIntersectsOtherGeometryException() : base(string.Format(Exceptions.OffsetInvalidIntersectsOtherGeometry), 400) { }
    }
}
