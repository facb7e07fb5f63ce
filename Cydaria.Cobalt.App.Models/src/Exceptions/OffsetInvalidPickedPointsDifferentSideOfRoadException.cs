/*
 * Expected exception carrying the OffsetInvalidPickedPointsDifferentSideOfRoad text, formatted
 * without arguments, with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class OffsetInvalidPickedPointsDifferentSideOfRoadException : ExpectedException
    {
        public OffsetInvalidPickedPointsDifferentSideOfRoadException() : base(string.Format(Exceptions.OffsetInvalidPickedPointsDifferentSideOfRoad), 400) { }
    }
}
