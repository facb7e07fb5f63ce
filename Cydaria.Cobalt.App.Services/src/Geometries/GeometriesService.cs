/*
 * Snaps user-picked OSGB points onto network geometries, which are NetTopologySuite points or line
 * strings. It then builds centre and buffer offset geometries along them. CreateGeometrySnap finds
 * the nearest point on the geometry and rejects a pick farther away than the snapping tolerance.
 * One CreateGeometryOffset overload works from picked and snapped start and end points. The other
 * works from a mid-point and a length. Both delegate the offset shapes to
 * OffsetCalculationsService and the point and line conversions to ConversionsService.
 * GetLocationChainage gives every result its distance along the parent line. Each public method
 * logs any failure and rethrows it.
 */
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Exceptions;
using Cydaria.Cobalt.App.Services.OffsetCalculations;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross;
using MvvmCross.Logging;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using Location = Cydaria.Cobalt.SDK.Models.Network.Locations.Location;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Services.Geometries
{
    public class GeometriesService : IGeometriesService
    {
        private readonly OffsetCalculationsService _offsetCalculationsService;
        private readonly ConversionsService _conversionsService;
        private readonly IMvxLog _log;

        /// <summary>
        /// The helper services are created here, not injected. The logger comes from the MvvmCross
        /// IoC container, so that container must be set up before this constructor runs.
        /// </summary>
        public GeometriesService()
        {
            _offsetCalculationsService = new OffsetCalculationsService();
            _conversionsService = new ConversionsService();

            var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();
            _log = logProvider.GetLogFor(nameof(GeometriesService));
        }

        public SnappedPoint CreateGeometrySnap(CreateGeometrySnapParameters parameters)
        {
            try
            {
                var pickedPoint = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedPoint);

                var parentGeometry = parameters.Geometry.Geometry;

                // NearestPoints returns two coordinates: first the closest point on
                // parentGeometry, then the picked point. So the line built from them starts at the
                // snap, and its length is the distance from the pick to the snap.
                var snapPointsCollection = DistanceOp.NearestPoints(parentGeometry, pickedPoint);
                var shortestDistance = new LineString(snapPointsCollection);

                // The snapped coordinates are rounded to 8 decimal places. The chainage is
                // measured from the unrounded start point.
                var snap = new SnappedPoint
                {
                    GpsEasting = decimal.Round((decimal)shortestDistance.StartPoint.X, 8),
                    GpsNorthing = decimal.Round((decimal)shortestDistance.StartPoint.Y, 8),
                    Chainage = GetLocationChainage(shortestDistance.StartPoint, parentGeometry),
                    LinePointGeometry = shortestDistance
                };

                // The snap is built first and then thrown away if the pick is too far off. The
                // NoGeometry exception thrown here is caught by the catch below, logged and
                // rethrown.
                if(shortestDistance.Length > Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE)
                {
                    throw ExceptionHandler.NoGeometry(Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE);
                }

                return snap;
            }
            catch (Exception e)
            {
                _log.Error(e,"Failed to find geometry to snap to: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// allowLocationsOnOppositeSides is passed unchanged to both GetOffset calls, the centre
        /// one and the buffer one.
        /// </summary>
        public CreateGeometryOffsetResult CreateGeometryOffset(CreateGeometryOffsetParameters parameters, bool allowLocationsOnOppositeSides = false)
        {
            try
            {
                var pickedStart = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedStartPoint);
                var pickedEnd = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedEndPoint);
                var snappedStart = _conversionsService.GetPointGeometryFromSimplePoint(parameters.SnappedStartPoint);
                var snappedEnd = _conversionsService.GetPointGeometryFromSimplePoint(parameters.SnappedEndPoint);

                //if the start/end points are the same then just return the start point
                if (pickedStart == pickedEnd)
                {
                    // Identical picks give a zero-length result. Both offsets are just the snapped
                    // start point, but start and end chainages are still worked out separately
                    // from their own snapped points.
                    return new CreateGeometryOffsetResult
                    {
                        CenterOffset = new Offset
                        {
                            Geometry = snappedStart,
                            Length = 0
                        },
                        BufferOffset = new Offset
                        {
                            Geometry = snappedStart,
                            Length = 0
                        },
                        StartChainage = GetLocationChainage(snappedStart, parameters.Geometry.Geometry),
                        EndChainage = GetLocationChainage(snappedEnd, parameters.Geometry.Geometry)
                    };
                }

                // On a point feature both offsets are the feature itself. GetLocationChainage
                // returns zero for a Point parent, so both chainages are 0.
                if (parameters.Geometry.Geometry is Point)
                {
                    return new CreateGeometryOffsetResult
                    {
                        CenterOffset = new Offset
                        {
                            Geometry = parameters.Geometry.Geometry,
                            Length = 0
                        },
                        BufferOffset = new Offset
                        {
                            Geometry = parameters.Geometry.Geometry,
                            Length = 0
                        },
                        StartChainage = GetLocationChainage(snappedStart, parameters.Geometry.Geometry),
                        EndChainage = GetLocationChainage(snappedEnd, parameters.Geometry.Geometry)
                    };
                }

                // Any parent that is not a Point is cast to LineString. Another geometry type
                // throws InvalidCastException here, which is logged and rethrown.
                var geometry = ((LineString)parameters.Geometry.Geometry);

                // The centre offset uses the fixed CENTER_OFFSET_DISTANCE. The buffer offset uses
                // the caller's BufferDistance. Both use the same picked and snapped ends.
                var offset = _offsetCalculationsService.GetOffset(geometry, pickedStart, pickedEnd, snappedStart, snappedEnd, Models.Constants.Offsets.CENTER_OFFSET_DISTANCE, allowLocationsOnOppositeSides);
                var bufferOffset = _offsetCalculationsService.GetOffset(geometry, pickedStart, pickedEnd, snappedStart, snappedEnd, parameters.BufferDistance.Value, allowLocationsOnOppositeSides);

                // Only line-string offsets are validated and checked for direction. Offsets of any
                // other geometry type are returned as they came back.
                if (offset is LineString offsetLineString)
                {
                    //check the offset is valid
                    _offsetCalculationsService.OffsetIsValid(offsetLineString, geometry);

                    //check the offset direction is correct, if not then reverse
                    if (!offsetLineString.StartPoint.Buffer(0.2).Intersects(snappedStart))
                    {
                        // If the centre offset does not begin within 0.2 of the snapped start,
                        // both offsets are reversed together, so they run from start to end. The
                        // buffer offset is flipped on the centre's test alone and must also be a
                        // LineString.
                        offset = _conversionsService.ReverseLineString((LineString)offset);
                        bufferOffset = _conversionsService.ReverseLineString((LineString)bufferOffset);
                    }
                }

                // Offset lengths are the lengths of the returned geometries. The chainages are
                // measured along the parent line.
                return new CreateGeometryOffsetResult
                {
                    CenterOffset = new Offset
                    {
                        Geometry = offset,
                        Length = offset.Length
                    },
                    BufferOffset = new Offset
                    {
                        Geometry = bufferOffset,
                        Length = bufferOffset.Length
                    },
                    StartChainage = GetLocationChainage(snappedStart, geometry),
                    EndChainage = GetLocationChainage(snappedEnd, geometry)
                };
            }
            catch (Exception e)
            {
                _log.Error(e,"Failed to create start-end geometry on existing geometry: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The mid-point overload builds a stretch of the given Length around a picked mid-point.
        /// It also returns the snapped and picked coordinates for the start, middle and end.
        /// </summary>
        public CreateGeometryMidPointOffsetResult CreateGeometryOffset(CreateGeometryOffsetMiddlePointParameters parameters)
        {
            try
            {
                var pickedMidpoint = _conversionsService.GetPointGeometryFromSimplePoint(parameters.PickedMidPoint);
                var snappedMidpoint = _conversionsService.GetPointGeometryFromSimplePoint(parameters.SnappedMidPoint);
                
                // On a point feature the start, mid and end locations are all the same
                // picked/snapped mid-point, and all three chainages are 0.
                if (parameters.Geometry.Geometry is Point)
                {
                    return new CreateGeometryMidPointOffsetResult
                    {
                        CenterOffset = new Offset
                        {
                            Geometry = parameters.Geometry.Geometry,
                            Length = 0
                        },
                        BufferOffset = new Offset
                        {
                            Geometry = parameters.Geometry.Geometry,
                            Length = 0
                        },
                        MidLocation = new Location
                        {
                            GpsEasting = (decimal)pickedMidpoint.X,
                            GpsNorthing = (decimal)pickedMidpoint.Y,
                            SnapEastingOS = (decimal)snappedMidpoint.X,
                            SnapNorthingOS = (decimal)snappedMidpoint.Y,
                            Chainage = GetLocationChainage(snappedMidpoint, parameters.Geometry.Geometry)
                        },
                        StartLocation = new Location
                        {
                            GpsEasting = (decimal)pickedMidpoint.X,
                            GpsNorthing = (decimal)pickedMidpoint.Y,
                            SnapEastingOS = (decimal)snappedMidpoint.X,
                            SnapNorthingOS = (decimal)snappedMidpoint.Y,
                            Chainage = GetLocationChainage(snappedMidpoint, parameters.Geometry.Geometry)
                        },
                        EndLocation = new Location
                        {
                            GpsEasting = (decimal)pickedMidpoint.X,
                            GpsNorthing = (decimal)pickedMidpoint.Y,
                            SnapEastingOS = (decimal)snappedMidpoint.X,
                            SnapNorthingOS = (decimal)snappedMidpoint.Y,
                            Chainage = GetLocationChainage(snappedMidpoint, parameters.Geometry.Geometry)
                        }
                    };
                }

                var geometry = ((LineString)parameters.Geometry.Geometry);

                // Note the naming. `offset` holds the buffer-distance geometry and `start` holds
                // the centre-distance geometry. In the result, `start` becomes CenterOffset and
                // `offset` becomes BufferOffset.
                var offset = _offsetCalculationsService.GetOffset(geometry, pickedMidpoint, snappedMidpoint, parameters.Length.Value, parameters.BufferDistance.Value);
                var start = _offsetCalculationsService.GetOffset(geometry, pickedMidpoint, snappedMidpoint, parameters.Length.Value, Models.Constants.Offsets.CENTER_OFFSET_DISTANCE);

                LineString startLineString = null;
                LineString endLineString = null;                
               
                // A centre offset that collapses to a point gives the same snap for both ends, so
                // the start and end chainages are equal.
                if (start is Point startPoint)
                {
                    startLineString = new LineString(DistanceOp.NearestPoints(geometry, startPoint));
                    endLineString = new LineString(DistanceOp.NearestPoints(geometry, startPoint));
                }
                else
                {
                    //create geometry from multi line string
                    if(start is MultiLineString)
                    {
                        // When the centre offset comes back as several parts, both offsets are
                        // joined into single line strings with a 0.02 tolerance. After that they
                        // can be treated as LineStrings below.
                        start = _conversionsService.GetLineStringFromMultiLineString(start, 0.02);
                        offset = _conversionsService.GetLineStringFromMultiLineString(offset, 0.02);
                    }

                    var startEndPoints = (LineString)start;
                    // Each end of the centre offset is snapped back onto the parent line.
                    // StartPoint is the point on the network line and EndPoint is the offset end.
                    // The locations below map these to Snap* and Gps* respectively.
                    startLineString = new LineString(DistanceOp.NearestPoints(geometry, startEndPoints.StartPoint));
                    endLineString = new LineString(DistanceOp.NearestPoints(geometry, startEndPoints.EndPoint));
                }

                var startChainage = GetLocationChainage(startLineString.StartPoint, geometry);
                var endChainage = GetLocationChainage(endLineString.StartPoint, geometry);
                
                // The ends are put in chainage order. For example, start 120.5 and end 80.0 become
                // start 80.0 and end 120.5, with the end line strings swapped to match. Both
                // offset geometries are reversed as well. In the point case the chainages are
                // equal, so this branch never tries to reverse a Point.
                if(startChainage > endChainage)
                {
                    var value1 = endChainage;
                    var value2 = startChainage;

                    startChainage = value1;
                    endChainage = value2;

                    var ll1 = endLineString;
                    var ll2 = startLineString;

                    startLineString = ll1;
                    endLineString = ll2;

                    offset = _conversionsService.ReverseLineString((LineString)offset);
                    start = _conversionsService.ReverseLineString((LineString)start);
                }

                // Both offsets report the requested Length, not the measured length of their
                // geometries.
                return new CreateGeometryMidPointOffsetResult
                {
                    CenterOffset = new Offset
                    {
                        Geometry = start,
                        Length = parameters.Length.Value
                    },
                    BufferOffset = new Offset
                    {
                        Geometry = offset,
                        Length = parameters.Length.Value
                    },
                    StartLocation = new Location
                    {
                        GpsEasting = (decimal)startLineString.EndPoint.X,
                        GpsNorthing = (decimal)startLineString.EndPoint.Y,
                        SnapEastingOS = (decimal)startLineString.StartPoint.X,
                        SnapNorthingOS = (decimal)startLineString.StartPoint.Y,
                        Chainage = startChainage
                    },
                    MidLocation = new Location
                    {
                        GpsEasting = (decimal)pickedMidpoint.X,
                        GpsNorthing = (decimal)pickedMidpoint.Y,
                        SnapEastingOS = (decimal)snappedMidpoint.X,
                        SnapNorthingOS = (decimal)snappedMidpoint.Y,
                        Chainage = GetLocationChainage(snappedMidpoint, geometry)
                    },
                    EndLocation = new Location
                    {
                        GpsEasting = (decimal)endLineString.EndPoint.X,
                        GpsNorthing = (decimal)endLineString.EndPoint.Y,
                        SnapEastingOS = (decimal)endLineString.StartPoint.X,
                        SnapNorthingOS = (decimal)endLineString.StartPoint.Y,
                        Chainage = endChainage
                    }
                };
            }
            catch (Exception e)
            {
                _log.Error(e, "Failed to create mid-point and length geometry on existing geometry: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the distance along the parent line from its first vertex to the snapped point,
        /// rounded to 3 decimal places. A Point parent always gives zero. Any other parent must be
        /// a LineString.
        /// </summary>
        private decimal GetLocationChainage(Point snappedGeometry, Geometry parentGeometry)
        {
            if (parentGeometry is Point)
            {
                return decimal.Zero;
            }

            var geometry = ((LineString)parentGeometry);
            
            // Points that match an end of the line within a small tolerance go straight to 0 or to
            // the full length, with no walk along the line.
            if (OffsetCalculationsService.PointsAreEqualSmallTolerance(snappedGeometry, geometry.StartPoint))
            {
                return decimal.Zero;
            }
            if (OffsetCalculationsService.PointsAreEqualSmallTolerance(snappedGeometry, geometry.EndPoint))
            {
                return decimal.Round((decimal)geometry.Length, 3);
            }

            // If no segment comes within 0.01 of the point, the result falls back to the full line
            // length.
            var chainage = decimal.Round((decimal)geometry.Length, 3);

            var previousCoordinates = new List<Coordinate>
            {
                new Coordinate(geometry.GetPointN(0).X, geometry.GetPointN(0).Y)
            };
            // A prefix of the line grows one vertex at a time until it first touches the point's
            // 0.01 buffer. The chainage is the prefix length minus the straight distance back from
            // the last added vertex. For example, with vertices (0,0), (10,0), (10,10) and a point
            // at (10,4), the prefix reaches the point on the second segment with length 20. The
            // vertex (10,10) is 6 from the point, which gives 14.
            for (var i = 1; i < geometry.NumPoints; i++)
            {
                var coordinate = new Coordinate(geometry.GetPointN(i).X, geometry.GetPointN(i).Y);

                previousCoordinates.Add(coordinate);

                var distancelineString = new LineString(previousCoordinates.ToArray());
                // The 0.01 buffer absorbs floating-point error, so a snapped point that lies
                // almost exactly on a segment still counts as touching it.
                if (distancelineString.Intersects(snappedGeometry.Buffer(0.01)))
                {
                    //give us the closest point to along the current line section to the picked point
                    var shortestDistance = new LineString(DistanceOp.NearestPoints(new Point(coordinate), snappedGeometry));
                    chainage = decimal.Round((decimal)(distancelineString.Length - shortestDistance.Length), 3);
                    break;
                }
            }

            return chainage;
        }
    }
}
