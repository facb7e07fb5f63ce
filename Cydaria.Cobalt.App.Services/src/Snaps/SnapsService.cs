/*
 * Turns a picked map point into candidate snap points on one of two road networks, OS or IAMS.
 * Each public method converts the point to a geometry and asks the matching network service for a
 * bounding box around it. It then loads the network geometries inside that box and narrows them
 * with a private filter, which throws when nothing is left within the snapping tolerance. Each
 * surviving segment yields one snapped point, and the points on the segment closest to the pick
 * are marked as the default. Failures are logged with the package id and rethrown.
 */
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Exceptions;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Logging;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.Areas;

namespace Cydaria.Cobalt.App.Services.Snaps
{
    public class SnapsService : ISnapsService
    {
        private readonly IAreasService _areasService;
        private readonly IOsNetworkGeometriesService _osNetworkGeometriesService;
        private readonly IIamsNetworkGeometriesService _iamsNetworkGeometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used in this class only to tag error log messages.
        /// </summary>
        private readonly Guid _packageId;

        public SnapsService(IAreasService areasService, IOsNetworkGeometriesService osNetworkGeometriesService, IIamsNetworkGeometriesService iamsNetworkGeometriesService,
            IConversionsService conversionsService, IMvxLog log, Guid packageId)
        {
            _areasService = areasService;
            _osNetworkGeometriesService = osNetworkGeometriesService;
            _iamsNetworkGeometriesService = iamsNetworkGeometriesService;
            _conversionsService = conversionsService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Returns one SnappedPointOs per segment kept by GetOsGeometriesToSnapTo. When no segment
        /// qualifies, that filter's exception reaches the caller after being logged.
        /// </summary>
        public async Task<List<SnappedPointOs>> CreateSnapsOsAsync(SimplePoint pickedPoint)
        {
            try
            {
                var pickPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(pickedPoint);
                var bounds = _osNetworkGeometriesService.GetBoundingBox(pickPointGeometry);

                var allOsNetworkGeoList = (await _osNetworkGeometriesService.GetOsNetworkGeometriesAsync(bounds)).ToList();
                var osGeoListToSnapTo = GetOsGeometriesToSnapTo(pickPointGeometry, allOsNetworkGeoList);

                var possibleSnappedPoints = new List<SnappedPointOs>();
                var mainSnapPoint = new SnappedPointOs();
                // The nearest-segment search starts at 110, so only a segment strictly closer than
                // that can become the default. With distances 12, 8 and 8, the first 8 wins
                // because the test is strict less-than.
                float shortestDistance = 110;

                foreach (var geo in osGeoListToSnapTo)
                {
                    // Coordinates come from the start point of the line that ShortestLineTo
                    // returns for this segment and the pick. That call is evaluated three times
                    // with the same inputs.
                    var possibleSnappedPoint = new SnappedPointOs
                    {
                        GpsEasting = (decimal)geo.ShortestLineTo(pickPointGeometry).StartPoint.X,
                        GpsNorthing = (decimal)geo.ShortestLineTo(pickPointGeometry).StartPoint.Y,
                        LinePointGeometry = geo.ShortestLineTo(pickPointGeometry),
                        NetworkSegmentOS = geo.ToId,
                        DefaultSnapPoint = false
                    };

                    // Distance is measured on the geometry parsed from the segment's string, not
                    // on the line used for the coordinates.
                    var currentGeometry = _conversionsService.GetGeometryFromString(geo.Geometry);

                    if ((float)currentGeometry.Distance(pickPointGeometry) < shortestDistance)
                    {
                        shortestDistance = (float)currentGeometry.Distance(pickPointGeometry);
                        mainSnapPoint = possibleSnappedPoint;
                    }

                    possibleSnappedPoints.Add(possibleSnappedPoint);
                }

                // Flagging matches on segment id rather than on the instance, so every candidate
                // with the winner's ToId becomes a default. If no segment was closer than 110,
                // mainSnapPoint is still the empty instance created above, and matching is against
                // its unset id.
                foreach (var point in possibleSnappedPoints)
                {
                    if (point.NetworkSegmentOS == mainSnapPoint.NetworkSegmentOS)
                    {
                        point.DefaultSnapPoint = true;
                    }
                }

                return possibleSnappedPoints;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to snap to OS network: {ex.Message}");
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as the OS method, but its filter keeps every segment inside the
        /// buffer. Each candidate also carries road, carriageway and area details.
        /// </summary>
        public async Task<List<SnappedPointIams>> CreateSnapsIamsAsync(SimplePoint pickedPoint)
        {
            try
            {
                var pickPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(pickedPoint);
                var bounds = _iamsNetworkGeometriesService.GetBoundingBox(pickPointGeometry);

                var allIamsNetworkGeoList = (await _iamsNetworkGeometriesService.GetIamsNetworkGeometriesAsync(bounds)).ToList();
                var iamsGeoListToSnapTo = GetIAMSGeometriesToSnapTo(pickPointGeometry, allIamsNetworkGeoList);

                var possibleSnappedPoints = new List<SnappedPointIams>();
                var mainSnapPoint = new SnappedPointIams();
                float shortestDistance = 110;

                foreach (var geo in iamsGeoListToSnapTo)
                {
                    var currentGeometry = _conversionsService.GetGeometryFromString(geo.Geometry);

                    // NearestPoints returns the point on currentGeometry first and the pick
                    // second. The StartPoint of this line is therefore the snapped location on the
                    // network segment.
                    var nearestPoints = DistanceOp.NearestPoints(currentGeometry, pickPointGeometry);
                    var snappedLineString = new LineString(nearestPoints);

                    // Area is awaited inside the loop, so the area lookups run one per candidate,
                    // one after another.
                    var possibleSnappedPoint = new SnappedPointIams
                    {
                        GpsEasting = (decimal)snappedLineString.StartPoint.X,
                        GpsNorthing = (decimal)snappedLineString.StartPoint.Y,
                        NetworkSegmentIAMS = geo.NetworkSegmentIAMS,
                        Road = geo.Road,
                        CarriagewayDirection = geo.CarriagewayDirection,
                        CarriagewayType = geo.CarriagewayType,
                        Area = await _areasService.GetAreaAsync(geo.Area),
                        Geometry = currentGeometry,
                        DefaultSnapPoint = false
                    };

                    if ((float)currentGeometry.Distance(pickPointGeometry) < shortestDistance)
                    {
                        shortestDistance = (float)currentGeometry.Distance(pickPointGeometry);
                        mainSnapPoint = possibleSnappedPoint;
                    }
                    
                    possibleSnappedPoints.Add(possibleSnappedPoint);
                }


                foreach (var point in possibleSnappedPoints)
                {
                    if (point.NetworkSegmentIAMS == mainSnapPoint.NetworkSegmentIAMS)
                    {
                        point.DefaultSnapPoint = true;
                    }
                }

                return possibleSnappedPoints;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to snap to IAM-IS network: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Works in two passes. The first keeps segments that touch a buffer of
        /// POINT_TO_SNAP_TOLERANCE_OS around the pick; the second drops any segment whose straight
        /// path to the pick is crossed by another kept segment. Example: road A lies 10 from the
        /// pick and road B lies 30 behind it; B's line to the pick crosses A, so only A is
        /// returned.
        /// </summary>
        private List<OsNetworkGeometry> GetOsGeometriesToSnapTo(Geometry pickedPoint, List<OsNetworkGeometry> geometryList)
        {
            var closestGeoToPickPoint = new List<OsNetworkGeometry>();
            var possibleGeosToSnapTo = new List<OsNetworkGeometry>();


            foreach (var geo in geometryList)
            {
                //compare the geometries within 100m of the picked point
                Geometry currentGeometry = _conversionsService.GetGeometryFromString(geo.Geometry);

                // The buffer depends only on the pick and the constant, so each iteration builds
                // the same polygon.
                var bufferResult = pickedPoint.Buffer(Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE_OS);
                if (bufferResult.Intersects(currentGeometry))
                {
                    closestGeoToPickPoint.Add(geo);
                }
            }

            foreach (var geo in closestGeoToPickPoint)
            {
                var noIntersections = true;
                var geoListChecked = new List<OsNetworkGeometry> { geo };
                // Except leaves every other close segment to test against geo, using the element
                // type's equality. A lone close segment has nothing to test against and is kept.
                var geosToCheck = closestGeoToPickPoint.Except(geoListChecked);

                foreach (var thisGeo in geosToCheck)
                {
                    Geometry currentGeometry = _conversionsService.GetGeometryFromString(geo.Geometry);
                    Geometry comparedGeometry = _conversionsService.GetGeometryFromString(thisGeo.Geometry);

                    var nearestPoints = DistanceOp.NearestPoints(currentGeometry, pickedPoint);
                    var snappedLineString = new LineString(nearestPoints);

                    // If another nearby segment touches that line, geo is dropped. Touching only at
                    // the snapped point itself, as at a shared junction endpoint, does not count.
                    var crossing = snappedLineString.Intersection(comparedGeometry);
                    if (!crossing.IsEmpty && !snappedLineString.StartPoint.Covers(crossing))
                    {
                        noIntersections = false;
                    }
                }

                if (noIntersections)
                {
                    possibleGeosToSnapTo.Add(geo);
                }
            }

            // Throws when no segment survives, whether none lay inside the buffer or all were
            // dropped by the crossing test.
            if (possibleGeosToSnapTo.Count < 1)
            {
                throw ExceptionHandler.NoNetworkSegments(Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE_OS);
            }

            return possibleGeosToSnapTo;
        }

        /// <summary>
        /// Only the buffer test applies here. Unlike the OS filter, segments are not checked for
        /// crossings, so segments that overlap one another all stay candidates.
        /// </summary>
        private List<IamsNetworkGeometry> GetIAMSGeometriesToSnapTo(Geometry pickedPoint, List<IamsNetworkGeometry> geometryList)
        {
            var possibleGeoToSnapTo = new List<IamsNetworkGeometry>();

            foreach (var geo in geometryList)
            {
                //get the geometries within 100m of the picked point
                Geometry currentGeometry = _conversionsService.GetGeometryFromString(geo.Geometry);

                var bufferResult = pickedPoint.Buffer(Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE_IAMS);

                if (bufferResult.Intersects(currentGeometry))
                {
                    possibleGeoToSnapTo.Add(geo);
                }
            }

            if (possibleGeoToSnapTo.Count < 1)
            {
                throw ExceptionHandler.NoNetworkSegments(Models.Constants.Snapping.POINT_TO_SNAP_TOLERANCE_IAMS);
            }

            return possibleGeoToSnapTo;
        }
    }
}
