/*
 * Declares the geometry steps that build an offset, with each step's output typed to feed the
 * next. The first step resolves a start or end geometry for a picked and snapped point. The next
 * steps collect the start geometry's neighbours, gather the offset geometries between start and
 * end, and unite them. An offset is then cut either from that united geometry or from a parent
 * line, and can be checked against either one.
 */
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using NetTopologySuite.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;

namespace Cydaria.Cobalt.App.Services.OffsetCalculations
{
    public interface IOffsetCalculationsService
    {
        /// <summary>
        /// The extremity string selects which end is resolved for the given picked and snapped
        /// points.
        /// </summary>
        ExtendedSqlGeometry GetExtremityGeometry(Point pickedPoint, Point snappedPoint,
            List<OsNetworkGeometry> geometryList, string extremity);

        List<ExtendedSqlGeometry> GetStartNeighbourGeometries(ExtendedSqlGeometry startGeometry,
            List<ExtendedSqlGeometry> extendedSqlGeometries);

        /// <summary>
        /// Takes the neighbour list from GetStartNeighbourGeometries together with the start and
        /// end geometries. isAlternativePath defaults to false here and in the first GetOffset
        /// overload.
        /// </summary>
        List<ExtendedSqlGeometry> GetOffsetGeometries(List<ExtendedSqlGeometry> startNeighbourGeometries,
            List<ExtendedSqlGeometry> extendedGeometries, ExtendedSqlGeometry startGeometry, ExtendedSqlGeometry endGeometry, bool isAlternativePath = false);

        Geometry GetOffsetGeometriesUnited(List<ExtendedSqlGeometry> offsetGeometries);
        Geometry GetOffset(Geometry offsetGeometriesUnited, Point pickedStartPoint, Point pickedEndPoint, Point snappedStart, Point snappedEnd, List<ExtendedSqlGeometry> geometryList, double bufferDistance, bool isAlternativePath = false);
        /// <summary>
        /// Builds an offset from a parent line between two points. A caller must opt in to allow
        /// locations on opposite sides.
        /// </summary>
        Geometry GetOffset(LineString parentOffset, Point pickedStartPoint, Point pickedEndPoint, Point snappedStart, Point snappedEnd, double bufferDistance, bool allowLocationsOnOppositeSides = false);
        /// <summary>
        /// Builds an offset from a parent line around a single mid point with a given length
        /// instead of two end points.
        /// </summary>
        Geometry GetOffset(LineString parentOffset, Point pickedMidPoint, Point snappedMid, double length, double bufferDistance);
        /// <summary>
        /// Returns nothing, so callers get no boolean result. Overloads check an offset either
        /// against the united geometries or against a parent line.
        /// </summary>
        void OffsetIsValid(LineString offset, Geometry offsetGeometriesUnited, List<OsNetworkGeometry> geometryList);
        void OffsetIsValid(LineString offset, LineString parentOffset);
    }
}
