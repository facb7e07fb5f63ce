/*
 * Contract for network geometry operations: snapping a point to a geometry and computing offsets,
 * with a separate overload and result type for middle-point offsets.
 */
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Services.Geometries
{
    public interface IGeometriesService
    {
        SnappedPoint CreateGeometrySnap(CreateGeometrySnapParameters parameters);

        /// <summary>
        /// allowLocationsOnOppositeSides defaults to false when omitted.
        /// </summary>
        CreateGeometryOffsetResult CreateGeometryOffset(CreateGeometryOffsetParameters parameters, bool allowLocationsOnOppositeSides = false);

        CreateGeometryMidPointOffsetResult CreateGeometryOffset(CreateGeometryOffsetMiddlePointParameters parameters);
    }
}
