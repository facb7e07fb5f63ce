/*
 * Four point tolerances from 0.001 to 0.2, each ten times or twice the one before.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Points
    {
        public const double VERY_SMALL_POINT_TOLERANCE = 0.001;
        public const double SMALL_POINT_TOLERANCE = 0.01;
        public const double POINT_TOLERANCE = 0.1;
        public const double POINT_TOLERANCE_DOUBLE = 0.2;
    }
}
