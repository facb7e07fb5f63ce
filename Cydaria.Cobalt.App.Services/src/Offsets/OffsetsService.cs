/*
 * Builds a centre offset line and a buffer offset line alongside the network path between two
 * picked points, and, where one differs, an alternative pair on the other side. Picked and snapped
 * points are converted to geometries, and the network geometries inside their bounding box are
 * loaded. The start and end segments are resolved, and a branch chooses which segments make up the
 * main and alternative polygons. Each polygon is then offset at the centre distance and at the
 * buffer distance. The lines are merged into single lines and oriented to begin at the snapped
 * start, and the shorter centre offset is kept as the main result.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Services.OffsetCalculations;
using Cydaria.Cobalt.SDK;
using Cydaria.Cobalt.SDK.Models;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using MvvmCross.Logging;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Union;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Offsets
{
    /// <summary>
    /// Each instance serves a single package id, which is only used in error logs; the network
    /// geometry service passed in is created for that package by the factory.
    /// </summary>
    public class OffsetsService : IOffsetsService
    {
        private readonly IOsNetworkGeometriesService _osNetworkGeometriesService;
        private readonly IOffsetCalculationsService _offsetCalculationsService;
        private readonly IConversionsService _conversionsService;
        private readonly IMvxLog _log;
        private readonly Guid _packageId;

        public OffsetsService(IOsNetworkGeometriesService osNetworkGeometriesService, IOffsetCalculationsService offsetCalculationsService, IConversionsService conversionsService, IMvxLog log, Guid packageId)
        {
            _osNetworkGeometriesService = osNetworkGeometriesService;
            _offsetCalculationsService = offsetCalculationsService;
            _conversionsService = conversionsService;
            _log = log;
            _packageId = packageId;
        }

        public async Task<CreateOffsetsResult> CreateNetworkOffsetsAsync(CreateNetworkOffsetsParameters parameters)
        {
            try
            {
                Point pickedStartPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedStartPoint);
                Point pickedEndPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedEndPoint);
                Point snappedStartPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(parameters.SnappedStartPoint);
                Point snappedEndPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(parameters.SnappedEndPoint);

                // Only the snapped points define the area to load, so picked points far from the
                // network do not widen the query.
                Geometry neededBoundingBox = _osNetworkGeometriesService.GetBoundingBox(snappedStartPointGeometry, snappedEndPointGeometry);
                // Materialised with ToList because the same list is passed to both extremity
                // lookups, the conversion and the validity check.
                var osNetworkGeometries = (await _osNetworkGeometriesService.GetOsNetworkGeometriesAsync(neededBoundingBox)).ToList();
                ExtendedSqlGeometry startGeometry = _offsetCalculationsService.GetExtremityGeometry(pickedStartPointGeometry, snappedStartPointGeometry, osNetworkGeometries, "START");
                ExtendedSqlGeometry endGeometry = _offsetCalculationsService.GetExtremityGeometry(pickedEndPointGeometry, snappedEndPointGeometry, osNetworkGeometries, "END");

                // Every later calculation works on this converted list rather than on the raw
                // network geometries.
                List<ExtendedSqlGeometry> lineOsNetworkGeometries = _conversionsService.GetExtendedSqlGeometriesFromOSNetworkGeometries(osNetworkGeometries, startGeometry, endGeometry);

                Geometry centerOffsetGeometries = null;
                Geometry bufferOffsetsGeometries = null;

                List<ExtendedSqlGeometry> startNeighbourGeometries = _offsetCalculationsService.GetStartNeighbourGeometries(startGeometry, lineOsNetworkGeometries);

                // Three cases: both ends on the same segment, on adjoining segments, or further
                // apart along the network.
                if (startGeometry.Geometry == endGeometry.Geometry)
                {
                    // When both ends lie on one segment, the centre polygon is built from that
                    // segment alone.
                    List<ExtendedSqlGeometry> extendedSqlGeometries = new List<ExtendedSqlGeometry>() { startGeometry };
                    centerOffsetGeometries = _offsetCalculationsService.GetOffsetGeometriesUnited(extendedSqlGeometries);

                    // The buffer side is offset from the start's neighbours, which gives the
                    // alternative geometry for the single-segment case.
                    List<ExtendedSqlGeometry> offsetGeometries = _offsetCalculationsService.GetOffsetGeometries(startNeighbourGeometries, lineOsNetworkGeometries, startGeometry, endGeometry, true);
                    bufferOffsetsGeometries = _offsetCalculationsService.GetOffsetGeometriesUnited(offsetGeometries);
                }
                else if (startGeometry.Geometry.Touches(endGeometry.Geometry))
                {
                    List<ExtendedSqlGeometry> extendedSqlGeometries = new List<ExtendedSqlGeometry>() { startGeometry, endGeometry };
                    centerOffsetGeometries = _offsetCalculationsService.GetOffsetGeometriesUnited(extendedSqlGeometries);

                    // The end segment is one of the start's neighbours here, so it is dropped from
                    // the copy before offsetting. If Find returns null, Remove leaves the copy
                    // unchanged.
                    var endNeighbourGeometry = startNeighbourGeometries.Find(g => g.Geometry == endGeometry.Geometry);
                    List<ExtendedSqlGeometry> startNeighbourFilteredGeometries = new List<ExtendedSqlGeometry>(startNeighbourGeometries);
                    startNeighbourFilteredGeometries.Remove(endNeighbourGeometry);

                    List<ExtendedSqlGeometry> offsetGeometries = _offsetCalculationsService.GetOffsetGeometries(startNeighbourFilteredGeometries, lineOsNetworkGeometries, startGeometry, endGeometry, true);
                    bufferOffsetsGeometries = _offsetCalculationsService.GetOffsetGeometriesUnited(offsetGeometries);
                }
                else
                {
                    // Passes false where the other branches pass true, and its united result
                    // becomes the main centre polygon.
                    List<ExtendedSqlGeometry> offsetGeometries = _offsetCalculationsService.GetOffsetGeometries(startNeighbourGeometries, lineOsNetworkGeometries, startGeometry, endGeometry, false);
                    centerOffsetGeometries = _offsetCalculationsService.GetOffsetGeometriesUnited(offsetGeometries);

                    Geometry offsetGeometry = null;

                    // Get center offset geometry on porperty side
                    if (startNeighbourGeometries.Count > 0)
                    {
                        // Removes the first neighbour from a copy, so the polygon is built without
                        // that side of the start.
                        var startNeighbourGeometry = startNeighbourGeometries.Find(g => g.Geometry == startNeighbourGeometries[0].Geometry);
                        List<ExtendedSqlGeometry> startNeighbourFilteredGeometries1 = new List<ExtendedSqlGeometry>(startNeighbourGeometries);
                        startNeighbourFilteredGeometries1.Remove(startNeighbourGeometry);
                        List<ExtendedSqlGeometry> offsetGeometries1 = _offsetCalculationsService.GetOffsetGeometries(startNeighbourFilteredGeometries1, lineOsNetworkGeometries, startGeometry, endGeometry, true);
                        offsetGeometry = _offsetCalculationsService.GetOffsetGeometriesUnited(offsetGeometries1);
                    }

                    Geometry centerOffsetGeometryPropertySide = null;

                    // Get center offset geometry on other side
                    if (startNeighbourGeometries.Count > 1)
                    {
                        // Repeats the same step without the second neighbour, which needs at least
                        // two neighbours.
                        var startNeighbourGeometry2 = startNeighbourGeometries.Find(g => g.Geometry == startNeighbourGeometries[1].Geometry);
                        List<ExtendedSqlGeometry> startNeighbourFilteredGeometries2 = new List<ExtendedSqlGeometry>(startNeighbourGeometries);
                        startNeighbourFilteredGeometries2.Remove(startNeighbourGeometry2);
                        List<ExtendedSqlGeometry> offsetGeometries2 = _offsetCalculationsService.GetOffsetGeometries(startNeighbourFilteredGeometries2, lineOsNetworkGeometries, startGeometry, endGeometry, true);
                        centerOffsetGeometryPropertySide = _offsetCalculationsService.GetOffsetGeometriesUnited(offsetGeometries2);
                    }

                    // Check what offset has to be drawn (property side)
                    bufferOffsetsGeometries = (centerOffsetGeometries == offsetGeometry) ? centerOffsetGeometryPropertySide : offsetGeometry;
                }

                // Both main offsets derive from the same centre polygon and differ only in
                // distance: the fixed centre constant versus the caller's buffer distance. Value
                // is read directly, so BufferDistance must be set.
                Geometry centerOffset = _offsetCalculationsService.GetOffset(centerOffsetGeometries, pickedStartPointGeometry, pickedEndPointGeometry, snappedStartPointGeometry, snappedEndPointGeometry, lineOsNetworkGeometries, Models.Constants.Offsets.CENTER_OFFSET_DISTANCE, false);
                Geometry bufferOffset = _offsetCalculationsService.GetOffset(centerOffsetGeometries, pickedStartPointGeometry, pickedEndPointGeometry, snappedStartPointGeometry, snappedEndPointGeometry, lineOsNetworkGeometries, parameters.BufferDistance.Value, false);

                // Offsets may come back as multi-line strings; the casts below need single lines.
                centerOffset = GetLineStringOffset(centerOffset);
                bufferOffset = GetLineStringOffset(bufferOffset);

                // Runs after the merge because it takes the centre offset as a LineString.
                _offsetCalculationsService.OffsetIsValid((LineString)centerOffset, centerOffsetGeometries, osNetworkGeometries);

                Geometry centerOffsetAlt = null;
                Geometry bufferOffsetAlt = null;

                if (bufferOffsetsGeometries != null)
                {
                    // Buffering the alternative polygon by the buffer distance shows whether it
                    // encloses a hole, and that flag is passed into both alternative offsets.
                    bool hasInteriorRings = ((Polygon)bufferOffsetsGeometries.Buffer(parameters.BufferDistance.Value)).InteriorRings.Any();
                    centerOffsetAlt = _offsetCalculationsService.GetOffset(bufferOffsetsGeometries, pickedStartPointGeometry, pickedEndPointGeometry, snappedStartPointGeometry, snappedEndPointGeometry, lineOsNetworkGeometries, Models.Constants.Offsets.CENTER_OFFSET_DISTANCE, hasInteriorRings);
                    bufferOffsetAlt = _offsetCalculationsService.GetOffset(bufferOffsetsGeometries, pickedStartPointGeometry, pickedEndPointGeometry, snappedStartPointGeometry, snappedEndPointGeometry, lineOsNetworkGeometries, parameters.BufferDistance.Value, hasInteriorRings);

                    centerOffsetAlt = GetLineStringOffset(centerOffsetAlt);
                    bufferOffsetAlt = GetLineStringOffset(bufferOffsetAlt);
                }

                // Orientation is tested on the centre line only: if its start is not within 0.2
                // units of the snapped start, both the centre and buffer lines are reversed
                // together so the pair stays aligned.
                if (!((LineString)centerOffset).StartPoint.Buffer(0.2).Intersects(snappedStartPointGeometry))
                {
                    centerOffset = _conversionsService.ReverseLineString((LineString)centerOffset);
                    bufferOffset = _conversionsService.ReverseLineString((LineString)bufferOffset);
                }

                // Same orientation check for the alternative pair, skipped when either is missing.
                if (centerOffsetAlt != null && bufferOffsetAlt != null && !((LineString)centerOffsetAlt).StartPoint.Buffer(0.2).Intersects(snappedStartPointGeometry))
                {
                    centerOffsetAlt = _conversionsService.ReverseLineString((LineString)centerOffsetAlt);
                    bufferOffsetAlt = _conversionsService.ReverseLineString((LineString)bufferOffsetAlt);
                }

                // Alternatives lying inside the main lines' 0.1 buffer come back null, so
                // duplicates of the main offset are not reported.
                Offset centerOffsetAlternative = GetAlternativeOffset(centerOffset, centerOffsetAlt);
                Offset bufferOffsetAlternative = GetAlternativeOffset(bufferOffset, bufferOffsetAlt);

                if (centerOffsetAlternative != null && bufferOffsetAlternative != null)
                {
                    // Keeps the shorter centre offset as the main one. For example, with a main
                    // centre of 120 units and an alternative of 80, the 80 line becomes main. The
                    // 120 line moves to the alternative with length 120, and the buffer pair is
                    // swapped in step so the two sides match.
                    if (centerOffsetAlternative.Geometry.Length < centerOffset.Length)
                    {
                        centerOffsetAlternative.Length = centerOffset.Length;
                        bufferOffsetAlternative.Length = bufferOffset.Length;
                        var centerOffsetAlternativeGeometry = centerOffsetAlternative.Geometry;
                        centerOffsetAlternative.Geometry = centerOffset;
                        centerOffset = centerOffsetAlternativeGeometry;
                        var bufferOffsetAlternativeGeometry = bufferOffsetAlternative.Geometry;
                        bufferOffsetAlternative.Geometry = bufferOffset;
                        bufferOffset = bufferOffsetAlternativeGeometry;
                    }
                }

                // Main lengths are read here, after any swap, so they match the geometries
                // returned.
                var createOffsetResult = new CreateOffsetsResult()
                {
                    CenterOffset = new Offset()
                    {
                        Geometry = centerOffset,
                        Length = centerOffset.Length
                    },
                    BufferOffset = new Offset()
                    {
                        Geometry = bufferOffset,
                        Length = bufferOffset.Length
                    },
                    AlternativeCenterOffset = centerOffsetAlternative,
                    AlternativeBufferOffset = bufferOffsetAlternative
                };

                return createOffsetResult;
            }
            catch (Exception ex)
            {
                // Logs the package id with the message, then rethrows with throw; so the caller
                // receives the original exception and stack trace.
                _log.Error(ex, "Package ID: " + _packageId.ToString() + ". Failed to create new geometry on the OS network: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Merges a multi-line string into one line with a 0.02 tolerance; any other geometry,
        /// including null, is returned as is.
        /// </summary>
        private Geometry GetLineStringOffset(Geometry offset)
        {
            return offset is MultiLineString ? _conversionsService.GetLineStringFromMultiLineString(offset, 0.02) : offset;
        }

        private Offset GetAlternativeOffset(Geometry offset, Geometry alternativeOffset)
        {
            if (alternativeOffset == null)
            {
                return null;
            }

            // An alternative lying entirely within 0.1 units of the main offset counts as the same
            // line and is discarded.
            if (offset.Buffer(0.1).Contains(alternativeOffset))
            {
                return null;
            }

            return new Offset()
            {
                Geometry = alternativeOffset,
                Length = alternativeOffset.Length
            };
        }
    }
}
