/*
 * Holds mutable map state for placing a new object: which location page is active, the picked and
 * snapped start, mid and end points, candidate snap lists, and the object and parent types and
 * geometries. Only the three page flags are initialised. Every other reference field starts null
 * until a caller assigns it.
 */
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Models.Graphics
{
    public class NewObjectGraphics
    {
        /// <summary>
        /// All three page flags start false, and nothing here keeps them mutually exclusive.
        /// </summary>
        public bool isStartLocationPage = false;
        public bool isMidLocationPage = false;
        public bool isEndLocationPage = false;
        public SimplePoint startPickedPoint;
        public SimplePoint midPickedPoint;
        public SimplePoint endPickedPoint;
        public SnappedPoint startSnappedPoint;
        public SnappedPoint midSnappedPoint;
        public SnappedPoint endSnappedPoint;
        public System.Collections.Generic.List<SnappedPointOs> possibleStartSnappedPoints;
        public System.Collections.Generic.List<SnappedPointOs> possibleEndSnappedPoints;
        public SimplePoint locationPickedPoint;
        public SnappedPoint locationSnappedPoint;
        public EntityType objectType;
        public Geometry objectOffset;
        public Geometry offset;
        public EntityType parentType;
        public string parentGeometry;
        public SimplePoint parentPickedPoint;
        public SnappedPoint parentSnappedPoint;
        public string grandParentGeometry;
        public Geometry iamsSegment;
    }
}
