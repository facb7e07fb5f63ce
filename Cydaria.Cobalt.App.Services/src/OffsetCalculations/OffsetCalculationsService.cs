/*
 * Computes offset lines that run alongside a road at a given buffer distance, either between two
 * picked locations or as a stretch of given length around a picked mid point, and checks them. For
 * a network, GetExtremityGeometry first finds the start and end lines and, for the start, labels
 * which of its ends lies on the picked side; GetStartNeighbourGeometries and GetOffsetGeometries
 * then read those labels to walk from line to line, turning left or right at each junction until
 * the end line is reached. GetOffsetGeometriesUnited merges the walked lines, and GetOffset cuts
 * the buffer ring around them at one mark per picked point, returning the arc that links the
 * marks. The single-line and mid-point GetOffset overloads skip the walk and work on one parent
 * line, while OffsetIsValid and IsOffsetValid test a result for crossings with other lines and for
 * ends on opposite sides. The only shared state is a conversions helper made in the constructor
 * and handed to the static geometry helpers.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Exceptions;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace Cydaria.Cobalt.App.Services.OffsetCalculations
{
    /// <summary>
    /// Public methods are instance methods only because they use the conversions field; every
    /// helper further down is static and gets that helper as an argument, so no call leaves state
    /// behind for a later one.
    /// </summary>
    public class OffsetCalculationsService : IOffsetCalculationsService
    {
        /// <summary>
        /// Step budget handed to each junction walk in GetOffsetGeometries; PointLinksToExtremity
        /// lowers it by one per step and returns null once it reaches zero, so one walk adds at
        /// most 21 neighbour lines (the call with 20 plus twenty more calls down to 0).
        /// </summary>
        public const int CALLS_LEFT = 20;
        /// <summary>
        /// Parses stored geometry text and merges multi-part lines into one line; this single
        /// instance is passed into every static helper that needs it.
        /// </summary>
        private readonly ConversionsService _conversionsService;

        public OffsetCalculationsService()
        {
            _conversionsService = new ConversionsService();
        }

        /// <summary>
        /// Finds the network line that meets a 0.1 buffer around the snapped point and, for
        /// "START", records which end of it lies on the picked side. The reference for that side
        /// test is a segment from the picked point to a point 2000 from the snapped point in the
        /// picked point's direction. The two labels come out opposite, except for a closed line
        /// whose start and end are the same point, where both read "LEFT". With no matching line,
        /// the returned object carries no geometry set here.
        /// </summary>
        public ExtendedSqlGeometry GetExtremityGeometry(Point pickedPoint, Point snappedPoint, List<OsNetworkGeometry> geometryList, string extremity)
        {
            var chosenGeometry = new ExtendedSqlGeometry();
            foreach (var geom in geometryList)
            {
                // Each entry holds its geometry as text; the cast requires the parsed result to be
                // a single LineString and throws an InvalidCastException otherwise.
                var line = (LineString)_conversionsService.GetGeometryFromString(geom.Geometry);

                // Buffering turns the snapped point into a small polygon, so a line passing within
                // about 0.1 of it counts as a match even when the point is not exactly on it.
                if (line.Intersects(snappedPoint.Buffer(0.1)))
                {
                    var extensionPoint = GetExtensionPoint(pickedPoint, snappedPoint, 2000);
                    // NearestPoints of two points just returns those two points, so this is the
                    // straight segment from the picked point to the extension point; the same
                    // idiom builds every two-point line in this class.
                    var lineToCheckPickedPointSide = new ExtendedSqlGeometry { Geometry = new LineString(DistanceOp.NearestPoints(pickedPoint, extensionPoint)) };

                    if (extremity == "START")
                    {
                        // A later matching line replaces an earlier one, so unless the loop breaks
                        // first, the match furthest down the list is the one returned.
                        chosenGeometry.Geometry = line;
                        chosenGeometry.IsStartGeometry = true;

                        // Tests the picked point against the chord from the line's start to its
                        // end, inverted if that chord crosses the reference segment; "LEFT" adds
                        // no further inversion.
                        var pointToCheck = GetLeftOrRightPoint(pickedPoint, line.StartPoint, line.EndPoint, lineToCheckPickedPointSide, "LEFT");

                        // These labels are what GetStartNeighbourGeometries and
                        // GetOffsetGeometries later pass on as the turn direction at each end of
                        // the start line.
                        chosenGeometry.StartPointDirection = pointToCheck.Equals(line.StartPoint) ? "LEFT": "RIGHT";
                        chosenGeometry.EndPointDirection = pointToCheck.Equals(line.EndPoint) ? "LEFT" : "RIGHT";
                        if (chosenGeometry.IsEndGeometry) break;
                    }
                    else if (extremity == "END")
                    {
                        chosenGeometry.Geometry = line;
                        chosenGeometry.IsEndGeometry = true;

                        if (chosenGeometry.IsStartGeometry) break;
                    }
                }
            }
            return chosenGeometry;
        }

        /// <summary>
        /// Looks at the lines that start or end on either end of the start line and keeps one per
        /// end: the one on the side named by that end's direction label. Touches is true for a
        /// point only on a line's boundary, so a line merely passing through the end point is not a
        /// neighbour. The result has zero, one or two entries, the start-end choice first. The
        /// start line needs at least two vertices, as its second and second-to-last vertices are
        /// read.
        /// </summary>
        public List<ExtendedSqlGeometry> GetStartNeighbourGeometries(ExtendedSqlGeometry startGeometry, List<ExtendedSqlGeometry> extendedSqlGeometries)
        {
            var startNeighbourGeometries = new List<ExtendedSqlGeometry>();
            var endNeighbourGeometries = new List<ExtendedSqlGeometry>();

            foreach (var geometry in extendedSqlGeometries)
            {
                // Skips the start line itself, which would otherwise touch its own end points and
                // count as its own neighbour.
                if (!geometry.Geometry.Equals(startGeometry.Geometry))
                {
                    // A line touching both ends of the start line lands only in the start-end list
                    // because of the else.
                    if (geometry.Geometry.Touches(startGeometry.Geometry.StartPoint))
                    {
                        startNeighbourGeometries.Add(geometry);
                    }
                    else if (geometry.Geometry.Touches(startGeometry.Geometry.EndPoint))
                    {
                        endNeighbourGeometries.Add(geometry);
                    }
                }
            }

            // Reference segment for the side test at the start end: the first segment of the start
            // line.
            var startPointLineToCheckLeftOrRight = new ExtendedSqlGeometry { Geometry = new LineString(DistanceOp.NearestPoints(startGeometry.Geometry.StartPoint, startGeometry.Geometry.GetPointN(1))) };
            // Same role at the other end, using the last segment; for a two-vertex line both
            // reference segments are the whole line.
            var endPointLineToCheckLeftOrRight = new ExtendedSqlGeometry { Geometry = new LineString(DistanceOp.NearestPoints(startGeometry.Geometry.GetPointN(startGeometry.Geometry.NumPoints - 2), startGeometry.Geometry.EndPoint)) };

            var startNeighbourSides = new List<ExtendedSqlGeometry>();

            if (startNeighbourGeometries.Any())
            {
                startNeighbourSides.Add(GetLeftOrRightSegment(startGeometry.Geometry.StartPoint, startPointLineToCheckLeftOrRight, startNeighbourGeometries, startGeometry.StartPointDirection));
            }

            if (endNeighbourGeometries.Any())
            {
                startNeighbourSides.Add(GetLeftOrRightSegment(startGeometry.Geometry.EndPoint, endPointLineToCheckLeftOrRight, endNeighbourGeometries, startGeometry.EndPointDirection));
            }

            return startNeighbourSides;
        }

        /// <summary>
        /// Builds the chain of lines from the start line to the end line by leaving through each
        /// picked neighbour and turning left or right at every junction. Each attempt gets a fresh
        /// list seeded with the start and end lines, so a result lists those two first and then the
        /// walked lines. When several neighbours succeed, the one tried last wins. With no path the
        /// call throws, unless isAlternativePath is set, in which case an empty list comes back.
        /// </summary>
        public List<ExtendedSqlGeometry> GetOffsetGeometries(List<ExtendedSqlGeometry> startNeighbourGeometries, 
                                                             List<ExtendedSqlGeometry> extendedGeometries, 
                                                             ExtendedSqlGeometry startGeometry,
                                                               ExtendedSqlGeometry endGeometry, 
                                                             bool isAlternativePath = false)
        {
            var pathStartToEnd = new List<ExtendedSqlGeometry>();
            foreach (var startNeighbourGeometry in startNeighbourGeometries)
            {
                var start = new List<ExtendedSqlGeometry> { startGeometry, endGeometry};
                var startNeighbourThisSide = new List<ExtendedSqlGeometry> { startNeighbourGeometry };
                // The neighbour being tried is kept out of the candidates for later junctions;
                // Except uses the default equality comparer of ExtendedSqlGeometry and is
                // evaluated lazily when the walk enumerates it.
                var geomsExceptNeighbourThisSide = extendedGeometries.Except(startNeighbourThisSide);

                //if start geometry touches the neighbour geometry's start point
                if (startGeometry.Geometry.Touches(startNeighbourGeometry.Geometry.StartPoint))
                {
                    //if the neighbour's start point is equal to the start geometry's start point
                    if (startGeometry.Geometry.StartPoint.Equals(startNeighbourGeometry.Geometry.StartPoint))
                    {
                        // The walk leaves from the neighbour's far end, and the junction decides
                        // the turn label: the start line's start label when the neighbour meets it
                        // at its start point, otherwise its end label.
                        start = PointLinksToExtremity(start, startNeighbourGeometry, startNeighbourGeometry.Geometry.EndPoint, endGeometry, geomsExceptNeighbourThisSide, CALLS_LEFT, startGeometry.StartPointDirection);
                    }
                    //if the neighbour's start point is not equal to the start geometry's start point 
                    else
                    {
                        start = PointLinksToExtremity(start, startNeighbourGeometry, startNeighbourGeometry.Geometry.EndPoint, endGeometry, geomsExceptNeighbourThisSide, CALLS_LEFT, startGeometry.EndPointDirection);
                    }
                }
                //if start geometry touches the neighbour geometry's end point
                else if (startGeometry.Geometry.Touches(startNeighbourGeometry.Geometry.EndPoint))
                {
                    //if the neighbour's end point is equal to the start geometry's start point
                    if (startGeometry.Geometry.StartPoint.Equals(startNeighbourGeometry.Geometry.EndPoint))
                    {
                        // Here the neighbour runs towards the junction, so its end is the shared
                        // point and the walk continues from its start point.
                        start = PointLinksToExtremity(start, startNeighbourGeometry, startNeighbourGeometry.Geometry.StartPoint, endGeometry, geomsExceptNeighbourThisSide, CALLS_LEFT, startGeometry.StartPointDirection);
                    }
                    //if the neighbour's end point is not equal to the start geometry's start point 
                    else
                    {
                        start = PointLinksToExtremity(start, startNeighbourGeometry, startNeighbourGeometry.Geometry.StartPoint, endGeometry, geomsExceptNeighbourThisSide, CALLS_LEFT, startGeometry.EndPointDirection);
                    }
                }

                // A null walk result makes the lifted comparison false, so failed walks are
                // ignored. A path must also leave out at least one line of the collection: with 6
                // lines, a path of 5 entries is kept but one of 6 is not.
                if (start?.Count < extendedGeometries.Count)
                {
                    pathStartToEnd = start;
                }
            }

            if (!isAlternativePath && pathStartToEnd.Count < 1)
            {
                throw ExceptionHandler.OffsetInvalid();
            }
            return pathStartToEnd;
        }

        /// <summary>
        /// Folds the lines into one geometry with Union, left to right. An empty list gives null
        /// and a single entry is returned as it is, with no union. The union of lines can be a
        /// MultiLineString, which GetOffset's network overload reads part by part.
        /// </summary>
        public Geometry GetOffsetGeometriesUnited(List<ExtendedSqlGeometry> offsetGeometries)
        {
            Geometry offsetGeometriesUnited = null;

            foreach (var offset in offsetGeometries)
            {
                if (offsetGeometriesUnited == null)
                {
                    offsetGeometriesUnited = offset.Geometry;
                }
                else
                {
                    offsetGeometriesUnited = offsetGeometriesUnited.Union(offset.Geometry);
                }
            }

            return offsetGeometriesUnited;
        }

        /// <summary>
        /// Traces the offset on the buffer ring of the united lines between two marks, one per
        /// picked point: the picked point moved onto the ring, or at a dead-end road end, the point
        /// straight out sideways from that end. Small gaps around the marks split the ring into
        /// arcs and the arc linking both marks is chosen, the shortest by default or the longest
        /// when isStartGeometryTouchingEndGeometry is set. A missing mark or arc throws
        /// OffsetInvalid.
        /// </summary>
        public Geometry GetOffset(Geometry offsetGeometriesUnited, Point pickedStartPoint, Point pickedEndPoint, Point snappedStart, Point snappedEnd, 
                                                            List<ExtendedSqlGeometry> geometryList, double bufferDistance, bool isStartGeometryTouchingEndGeometry = false)
        {
            // When the united lines enclose an area the buffer has a hole, and the first hole's
            // boundary is used in place of the outer boundary.
            Geometry offsetBufferRing = GetBufferRing(offsetGeometriesUnited, bufferDistance);

            // The marks are found independently; "START" or "END" only chooses which flag,
            // IsStartGeometry or IsEndGeometry, excuses a line that meets the snapped point.
            var startBuffer = GetBufferExtremity(snappedStart, pickedStartPoint, offsetGeometriesUnited, offsetBufferRing, geometryList, bufferDistance, "START", _conversionsService);
            var endBuffer = GetBufferExtremity(snappedEnd, pickedEndPoint, offsetGeometriesUnited, offsetBufferRing, geometryList, bufferDistance, "END", _conversionsService);

            if (startBuffer == null || endBuffer == null)
            {
                throw ExceptionHandler.OffsetInvalid();
            }
            
            // Removing 0.01 discs around both marks cuts the closed ring into separate arcs whose
            // ends sit about 0.01 from a mark, which is what the 0.02 end test in
            // GetGeometriesIntersectStartEnd expects.
            var splitBuffer = offsetBufferRing.Difference(startBuffer.Buffer(.01)).Difference(endBuffer.Buffer(.01));
            Geometry intersectingGeometry = GetIntersectingGeometry(splitBuffer, 
                                                                                    startBuffer, endBuffer, 
                                                                                    _conversionsService, 
                                                                                    isStartGeometryTouchingEndGeometry);

            if (intersectingGeometry == null)
            {
                throw ExceptionHandler.OffsetInvalid();
            }

            return intersectingGeometry;
        }

        /// <summary>
        /// Single-line form: cuts the buffer ring around parentOffset at the two marks and returns
        /// the shorter linking arc, widening the gaps step by step when none is found. With
        /// allowLocationsOnOppositeSides it also traces to the mirror point across the road and may
        /// return that trace instead.
        /// </summary>
        public Geometry GetOffset(LineString parentOffset, Point pickedStartPoint, Point pickedEndPoint, Point snappedStart, Point snappedEnd, double bufferDistance, bool allowLocationsOnOppositeSides = false)
        {
            //if snapped to a single point on an open road, don't proceed - return point
            if (PointsAreEqualSmallTolerance(snappedStart, snappedEnd) && (PointsAreEqualSmallTolerance(snappedStart, parentOffset.StartPoint)) )
            {
                // Both snapped points coincide, within 0.02, with an end of the line, so there is
                // no stretch to trace and that end point itself is the result.
                return parentOffset.StartPoint;
            }
            else if (PointsAreEqualSmallTolerance(snappedStart, snappedEnd) && (PointsAreEqualSmallTolerance(snappedStart, parentOffset.EndPoint)))
            {
                return parentOffset.EndPoint;
            }
            
            // The cast takes the buffer of a single line as one polygon; only its outer ring is
            // used here, with no hole check as in GetBufferRing.
            Geometry offsetBufferRing = ((Polygon)parentOffset.Buffer(bufferDistance)).ExteriorRing;

            // Marks come from the single-line overload of GetBufferExtremity, which needs no
            // network list.
            Geometry startBuffer = GetBufferExtremity(snappedStart, pickedStartPoint, parentOffset, offsetBufferRing, 
                                                                                        bufferDistance, _conversionsService);
            Geometry endBuffer = GetBufferExtremity(snappedEnd, pickedEndPoint, parentOffset, offsetBufferRing, 
                                                                                        bufferDistance, _conversionsService);
            if (startBuffer == null || endBuffer == null)
            {
                throw ExceptionHandler.OffsetInvalid();
            }

            Geometry offsetFromRing = GetOffsetFromRing(offsetBufferRing, 
                                                        startBuffer, endBuffer, 
                                                        _conversionsService);

            if (offsetFromRing == null)
            {
                throw ExceptionHandler.OffsetInvalid();
            }

            // An arc in several parts is merged into one line so the LineString casts further down
            // hold.
            if (offsetFromRing is MultiLineString)
            {
                offsetFromRing = _conversionsService.GetLineStringFromMultiLineString(offsetFromRing);
            }

            if (allowLocationsOnOppositeSides)
            {
                // Every branch of GetBufferExtremity yields a Point, which this cast relies on.
                var snappedEndPoint = (Point)endBuffer;
                // Moves 2 × bufferDistance from the end mark through the snapped road point,
                // landing on the opposite side. E.g. road along y = 0, bufferDistance 5,
                // snappedEnd (10,0), end mark (10,5): the unit step from (10,5) towards (10,0) is
                // (0,−1), so the result is (10,5) + (0,−10) = (10,−5).
                var extensionPoint = GetExtensionPoint(snappedEnd, snappedEndPoint, bufferDistance * 2);

                // Same tracing as above, but ending at the mirrored point instead of the end mark.
                Geometry offsetFromRingExtensionPoint = GetOffsetFromRing(offsetBufferRing,
                                                                                        startBuffer, extensionPoint,
                                                                                        _conversionsService);

                if (offsetFromRingExtensionPoint != null)
                {
                    if (offsetFromRingExtensionPoint is MultiLineString)
                    {
                        offsetFromRingExtensionPoint = _conversionsService.GetLineStringFromMultiLineString(offsetFromRingExtensionPoint);
                    }

                    //if offsetFromRingExtensionPoint is valid, and offsetFromRing is not valid OR offsetFromRingExtensionPoint is shorter than offsetFromRing - return the extended version
                    if (IsOffsetValid((LineString)offsetFromRingExtensionPoint, parentOffset))
                    {
                        //if there is an offsetFromRing and it is valid
                        if (IsOffsetValid((LineString)offsetFromRing, parentOffset))
                        {
                            //if extension offset is shorter return the extension offset
                            if (offsetFromRing.Length >= offsetFromRingExtensionPoint.Length)
                            {
                                // A tie in length also goes to the mirrored trace.
                                return offsetFromRingExtensionPoint;
                            }
                        }
                        else
                        {
                            return offsetFromRingExtensionPoint;
                        }
                    }
                }
            }
            // Reached when the option is off, or when the mirrored trace is missing, fails the
            // side check or is longer than a valid direct trace.
            return offsetFromRing;
        }

        /// <summary>
        /// Builds an offset of the given length around the picked mid point: first the side of the
        /// buffer ring facing the picked point, between points square to the line's two ends, then
        /// a stretch of that side centred near the point closest to snappedMid. A length of 0
        /// returns just that point.
        /// </summary>
        public Geometry GetOffset(LineString parentOffset, Point pickedMidPoint, Point snappedMid, double length, double bufferDistance)
        {
            var midPointGeometry = GetMidPointGeometry(pickedMidPoint, parentOffset, bufferDistance, _conversionsService);
            // NearestPoints lists the point on its first argument first, so StartPoint is the spot
            // on the side line nearest to snappedMid.
            var snappedMidLine = new LineString(DistanceOp.NearestPoints(midPointGeometry, snappedMid));
            var snappedMidPoint = snappedMidLine.StartPoint;
            if (length == 0)
            {
                return snappedMidPoint;
            }
            return GetOffsetFromMidGeometry(midPointGeometry, snappedMidPoint, length, _conversionsService);
        }

        /// <summary>
        /// Throws when the finished offset meets any network line, or when the straight chord
        /// between the offset's ends crosses the united lines an odd number of times, which puts
        /// the two ends on opposite sides.
        /// </summary>
        public void OffsetIsValid(LineString offset, Geometry offsetGeometriesUnited, List<OsNetworkGeometry> geometryList)
        {
            //check the offset doesn't cross other geometries - network integrity
            foreach (var geom in geometryList)
            {
                var geometry = (LineString)_conversionsService.GetGeometryFromString(geom.Geometry);
                if (geometry.Intersects(offset))
                {
                    throw ExceptionHandler.OffsetInvalidIntersectsOtherGeometry();
                }
            }

            var offsetAsLine = new LineString(DistanceOp.NearestPoints(offset.StartPoint, offset.EndPoint));

            //if the offset (as line) crosses parent offset more than once - the pick points are on different sides
            if (offsetAsLine.Intersection(offsetGeometriesUnited).NumGeometries % 2 != 0 && offsetAsLine.Intersection(offsetGeometriesUnited).ToString() != "LINESTRING EMPTY")
            {
                throw ExceptionHandler.OffsetInvalidPickedPointsDifferentSideOfRoad();
            }
        }

        /// <summary>
        /// The same side check against one parent line only, without the test against other network
        /// lines.
        /// </summary>
        public void OffsetIsValid(LineString offset, LineString parentOffset)
        {
            var offsetAsLine = new LineString(DistanceOp.NearestPoints(offset.StartPoint, offset.EndPoint));

            //if the offset (as line) crosses parent offset more than once - the pick points are on different sides
            if (offsetAsLine.Intersection(parentOffset).NumGeometries % 2 != 0 && offsetAsLine.Intersection(parentOffset).ToString() != "LINESTRING EMPTY")
            {
                throw ExceptionHandler.OffsetInvalidPickedPointsDifferentSideOfRoad();
            }
        }

        /// <summary>
        /// Non-throwing form of the side check, used in GetOffset to compare the direct and
        /// mirrored traces.
        /// </summary>
        public bool IsOffsetValid(LineString offset, LineString parentOffset)
        {
            var offsetAsLine = new LineString( DistanceOp.NearestPoints(offset.StartPoint, offset.EndPoint));

            //if the offset (as line) crosses parent offset more than once - the pick points are on different sides
            if (offsetAsLine.Intersection(parentOffset).NumGeometries % 2 != 0 && offsetAsLine.Intersection(parentOffset).ToString() != "LINESTRING EMPTY")
            {
                return false;
            }
            return true;
        }

        #region Private Methods

        #region Point
        /// <summary>
        /// Treats the points as equal when the first lies in a buffer of radius 1 around the
        /// second; the buffer is a polygon approximating that circle.
        /// </summary>
        public static bool PointsAreEqual(Point point1, Point point2)
        {
            return point1.Intersects(point2.Buffer(1));
        }

        /// <summary>
        /// Same test with radius 0.02, used for the near-exact end matches in GetOffset.
        /// </summary>
        public static bool PointsAreEqualSmallTolerance(Point point1, Point point2)
        {
            return point1.Intersects(point2.Buffer(0.02));
        }

        #endregion

        /// <summary>
        /// Recursive walk: adds baseGeometry to the path and returns the path once pointToCheck
        /// lies on the extremity line. Otherwise it gathers the lines starting or ending exactly at
        /// pointToCheck, picks one by turning in the given direction, drops it from the candidates
        /// and continues from its far end with one fewer step. A dead end or an exhausted budget
        /// gives null. The same list is appended to throughout, so the caller's seed list changes
        /// in place.
        /// </summary>
        private static List<ExtendedSqlGeometry> PointLinksToExtremity(List<ExtendedSqlGeometry> pathStartToEnd, ExtendedSqlGeometry baseGeometry, Point pointToCheck, 
                                                                        ExtendedSqlGeometry extremityGeometry, IEnumerable<ExtendedSqlGeometry> geometries, int callsLeft, string direction)
        {
            pathStartToEnd.Add(baseGeometry);
            
            //if the point to check touches the extremity geometry
            if (extremityGeometry.Geometry.Touches(pointToCheck) || extremityGeometry.Geometry.Contains(pointToCheck))
            {
                return pathStartToEnd;
            }
            if (extremityGeometry.Geometry == null)
            {
                return null;
            }
            if (callsLeft == 0)
            {
                return null;
            }

            var geometriesThisEnd = new List<ExtendedSqlGeometry>();

            foreach (var geom in geometries)
            {
                //keep geometries that start or end at the point to check
                if (geom.Geometry.StartPoint.ToString() == pointToCheck.ToString() || geom.Geometry.EndPoint.ToString() == pointToCheck.ToString())
                {
                    geometriesThisEnd.Add(geom);
                }
            }

            if (geometriesThisEnd.Count == 0)
            {
                return null;
            }

            // The whole current line serves as the reference for the turn, whereas the first step
            // in GetStartNeighbourGeometries uses only an end segment.
            var next = GetLeftOrRightSegment(pointToCheck, baseGeometry, geometriesThisEnd, direction);
            var geomsExceptThisSide = new List<ExtendedSqlGeometry> { next };
            var nextGeometries = geometries.Except(geomsExceptThisSide);

            // If the chosen line meets the current line at its start point, the walk goes on from
            // its end; otherwise it goes on from its start.
            if (baseGeometry.Geometry.Touches(next.Geometry.StartPoint))
            {
                return PointLinksToExtremity(pathStartToEnd, next, next.Geometry.EndPoint, extremityGeometry, nextGeometries, callsLeft - 1, direction);
            }
            return PointLinksToExtremity(pathStartToEnd, next, next.Geometry.StartPoint, extremityGeometry, nextGeometries, callsLeft - 1, direction);
        }

        /// <summary>
        /// Runs a knockout among lines meeting at basePoint: each line is stood for by its vertex
        /// next to the junction, and the current winner's vertex is played against the next line's
        /// vertex through GetLeftOrRightPoint. A line takes over as winner when the surviving
        /// vertex lies on it. The list must hold at least one line; with exactly one it is returned
        /// unchanged.
        /// </summary>
        private static ExtendedSqlGeometry GetLeftOrRightSegment(Point basePoint, ExtendedSqlGeometry baseGeometry, List<ExtendedSqlGeometry> geometries, string direction)
        {
            // Second vertex, the junction's neighbour when the line starts at basePoint; replaced
            // by the second-to-last vertex when the line ends there.
            var pointOfOtherGeomOne = new Point(geometries[0].Geometry.CoordinateSequence.GetCoordinate(1));
            if (new Point(geometries[0].Geometry.CoordinateSequence.GetCoordinate(geometries[0].Geometry.NumPoints - 1)).ToString() == basePoint.ToString())
            {
                pointOfOtherGeomOne = new Point(geometries[0].Geometry.CoordinateSequence.GetCoordinate(geometries[0].Geometry.NumPoints - 2));
            }
            var chosenGeom = geometries[0];
            for (var geomCount = 1; geomCount < geometries.Count(); geomCount++)
            {
                var pointOfOtherGeomTwo = new Point(geometries[geomCount].Geometry.CoordinateSequence.GetCoordinate(1));
                if (new Point(geometries[geomCount].Geometry.CoordinateSequence.GetCoordinate(geometries[geomCount].Geometry.NumPoints - 1)).ToString() == basePoint.ToString())
                {
                    pointOfOtherGeomTwo = new Point(geometries[geomCount].Geometry.CoordinateSequence.GetCoordinate(geometries[geomCount].Geometry.NumPoints - 2));
                }

                pointOfOtherGeomOne = GetLeftOrRightPoint(basePoint, pointOfOtherGeomOne, pointOfOtherGeomTwo, baseGeometry, direction);

                // The survivor is an inner vertex of a longer line, which only Contains finds, or
                // the far end of a two-vertex line, which only Touches finds, so both checks are
                // needed.
                if (geometries[geomCount].Geometry.Touches(pointOfOtherGeomOne) || geometries[geomCount].Geometry.Contains(pointOfOtherGeomOne))
                {
                    chosenGeom = geometries[geomCount];
                }
            }
            return chosenGeom;
        }

        /// <summary>
        /// Chooses startPoint or endPoint by the sign of the cross product of startPoint → endPoint
        /// with startPoint → basePoint. E.g. start (0,0), end (10,0), base (5,−3) gives 10·(−3) −
        /// 0·5 = −30, so isLeft starts true; a zero product, with basePoint on the line, starts
        /// false. The flag is inverted once when the chord between the candidates crosses
        /// baseGeometry and once more for "RIGHT", two inversions cancelling. True returns
        /// startPoint, false endPoint.
        /// </summary>
        private static Point GetLeftOrRightPoint(Point basePoint, Point startPoint, Point endPoint, ExtendedSqlGeometry baseGeometry, string direction)
        {
            SqlBoolean isLeft = (endPoint.X - startPoint.X) * (basePoint.Y - startPoint.Y) - (endPoint.Y - startPoint.Y) * (basePoint.X - startPoint.X) < 0;
            
            //detect if direction is inner or outer
            var testingLine = new LineString(DistanceOp.NearestPoints(startPoint, endPoint));
            if (testingLine.Intersects(baseGeometry.Geometry))
            {
                isLeft = !isLeft;
            }


            if (direction == "RIGHT")
            {
                isLeft = !isLeft;
            }

            return isLeft ? startPoint : endPoint;
        }

        /// <summary>
        /// Returns the first hole's boundary when the buffer has holes, otherwise the outer
        /// boundary; the buffer is cast to a single Polygon.
        /// </summary>
        private static Geometry GetBufferRing(Geometry offsetGeometriesUnited, double bufferDistance)
        {
            var offsetGeometryBuffer = (Polygon)offsetGeometriesUnited.Buffer(bufferDistance);

            return offsetGeometryBuffer.InteriorRings.Any() ? offsetGeometryBuffer.InteriorRings.FirstOrDefault() : offsetGeometryBuffer.ExteriorRing;
        }

        /// <summary>
        /// Chooses among the arcs that link both marks: the shortest by default, the longest when
        /// isStartGeometryTouchingEndGeometry is set. Ties keep the earlier arc, and no candidates
        /// gives null, which the callers turn into an exception or a retry with wider gaps. The
        /// mark tolerances are raised by 0.1, so the defaults become 0.6.
        /// </summary>
        private static Geometry GetIntersectingGeometry(Geometry splitBuffer, Geometry startBuffer, Geometry endBuffer, 
                                                            ConversionsService conversionsService, bool isStartGeometryTouchingEndGeometry = false,
                                                            double startBufferDistance = 0.5, double endBufferDistance = 0.5)
        {
            var geometriesIntersectStartEnd = GetGeometriesIntersectStartEnd(splitBuffer, startBuffer, endBuffer, 
                                                                        startBufferDistance + 0.1, endBufferDistance + 0.1,
                                                                                conversionsService);
            Geometry placeholderGeom = geometriesIntersectStartEnd.FirstOrDefault();
            foreach (var geom in geometriesIntersectStartEnd)
            {
                if (isStartGeometryTouchingEndGeometry)
                {
                    placeholderGeom = geom.Length > placeholderGeom.Length ? geom : placeholderGeom;
                }
                else
                {
                    placeholderGeom = geom.Length < placeholderGeom.Length ? geom : placeholderGeom;
                }
            }
            
            return placeholderGeom;
        }

        /// <summary>
        /// Collects ring pieces, and unions of neighbouring pieces, that come near both marks, then
        /// keeps as single lines those with an end within 0.02 of each mark. The same arc can
        /// appear both alone and inside a union; the length choice in GetIntersectingGeometry
        /// decides between them.
        /// </summary>
        private static List<Geometry> GetGeometriesIntersectStartEnd(Geometry splitBuffer, Geometry startBuffer, Geometry endBuffer, 
                                                                        double startBufferDistance, double endBufferDistance, ConversionsService conversionsService)
        {
            var geomsIntersectingBothStartAndEnd = new List<Geometry>();
            
            //get objects that intersect buffer 
            for (var geomNumber = 0; geomNumber < splitBuffer.NumGeometries; geomNumber++)
            {
                // The tolerances handed in set how near a piece must come to each mark to count.
                if (splitBuffer.GetGeometryN(geomNumber).Intersects(startBuffer.Buffer(startBufferDistance)) &&
                    splitBuffer.GetGeometryN(geomNumber).Intersects(endBuffer.Buffer(endBufferDistance)))
                {
                    geomsIntersectingBothStartAndEnd.Add(splitBuffer.GetGeometryN(geomNumber));
                }
                if (geomNumber == 0)
                {
                    // Piece 0 is joined with the last piece, the other end of the sequence, which
                    // rejoins an arc whose two parts sit at both ends of it, as happens when the
                    // arc runs over the ring's start point.
                    var unionGeom = splitBuffer.GetGeometryN(0).Union(splitBuffer.GetGeometryN(splitBuffer.NumGeometries - 1));
                    if (unionGeom.Intersects(startBuffer.Buffer(startBufferDistance)) && unionGeom.Intersects(endBuffer.Buffer(endBufferDistance)))
                    {
                        geomsIntersectingBothStartAndEnd.Add(unionGeom);
                    }
                }
                else
                {
                    var unionGeom = splitBuffer.GetGeometryN(geomNumber).Union(splitBuffer.GetGeometryN(geomNumber - 1));
                    if (unionGeom.Intersects(startBuffer.Buffer(startBufferDistance)) && unionGeom.Intersects(endBuffer.Buffer(endBufferDistance)))
                    {
                        geomsIntersectingBothStartAndEnd.Add(unionGeom);
                    }
                }
            }

            var correctedGeoms = new List<Geometry>();
            //convert multilinestrings to linestrings
            foreach (var geom in geomsIntersectingBothStartAndEnd)
            {
                LineString lineGeom;
                if (geom is MultiLineString)
                {
                    lineGeom = conversionsService.GetLineStringFromMultiLineString(geom);
                }
                else if (geom is LineString)
                {
                    lineGeom = (LineString)geom;
                }
                else
                {
                    // A candidate of any other type ends the conversion early, returning only the
                    // lines kept before it.
                    return correctedGeoms;
                }

                // With 0.01 gaps the arc ends sit about 0.01 from the marks, inside this 0.02
                // reach; a candidate must end near both marks to be kept.
                if ((lineGeom.StartPoint.Buffer(0.02).Intersects(startBuffer) || lineGeom.EndPoint.Buffer(0.02).Intersects(startBuffer)) &&
                        (lineGeom.StartPoint.Buffer(0.02).Intersects(endBuffer) || lineGeom.EndPoint.Buffer(0.02).Intersects(endBuffer)))
                {
                    correctedGeoms.Add(lineGeom);
                }
            }

            return correctedGeoms;
        }

        /// <summary>
        /// Tries narrow 0.01 gaps first, then widens the gap only at the start mark, then only at
        /// the end mark, then at both, stopping at the first arc found; null when every attempt
        /// fails.
        /// </summary>
        private static Geometry GetOffsetFromRing(Geometry offsetRing, Geometry startBuffer, Geometry endBuffer, ConversionsService conversionsService)
        {
            var splitBuffer = offsetRing.Difference(startBuffer.Buffer(.01)).Difference(endBuffer.Buffer(.01));
            var geometryIntersectingStartEnd = GetIntersectingGeometry(splitBuffer, startBuffer, endBuffer, conversionsService);

            if (geometryIntersectingStartEnd == null)
            {
                geometryIntersectingStartEnd = GetGeometryBigBuffer(offsetRing, splitBuffer, startBuffer, endBuffer, conversionsService, "START");
            }

            if (geometryIntersectingStartEnd == null)
            {
                geometryIntersectingStartEnd = GetGeometryBigBuffer(offsetRing, splitBuffer, startBuffer, endBuffer, conversionsService, "END");
            }
           
            if (geometryIntersectingStartEnd == null)
            {
                geometryIntersectingStartEnd = GetGeometryBigBuffer(offsetRing, splitBuffer, startBuffer, endBuffer, conversionsService);
            }

            return geometryIntersectingStartEnd;
        }

        /// <summary>
        /// Widens the gap radius through 1, 2, …, 10 on the chosen side ("START", "END", or both
        /// when extremity is null), keeping 0.01 on the other, and returns the first arc found. The
        /// same radii become the mark tolerances, so with "START" at count 3 the start gap is 3
        /// with tolerance 3.1, while the end uses 0.01 and 0.11.
        /// </summary>
        private static Geometry GetGeometryBigBuffer(Geometry offsetRing, Geometry splitBuffer, Geometry startBuffer, Geometry endBuffer, ConversionsService conversionsService, string extremity = null)
        {
            Geometry placeholderGeom = null;

            for (var count = 1; count <= 10; count++)
            {
                double start = extremity == null || extremity == "START" ? count : .01;
                double end = extremity == null || extremity == "END" ? count : .01;

                var offsetRingSplitter = offsetRing.Difference(startBuffer.Buffer(start)).Difference(endBuffer.Buffer(end));
                if (splitBuffer != offsetRingSplitter)
                {
                    placeholderGeom = GetIntersectingGeometry(offsetRingSplitter, startBuffer, endBuffer, conversionsService, false, start, end);
                    if (placeholderGeom != null)
                    {
                        break;
                    }
                }
            }
            return placeholderGeom;
        }

        /// <summary>
        /// Cuts the line's buffer ring at the two points square to its ends on the picked side and
        /// keeps the shorter piece, the one running along the road on that side between those
        /// points, rather than the piece wrapping round both end caps and the far side.
        /// </summary>
        private static LineString GetMidPointGeometry(Point pickedPoint, LineString parentOffset, double bufferDistance, ConversionsService conversionsService)
        {
            var offsetBufferRing = ((Polygon)parentOffset.Buffer(bufferDistance)).ExteriorRing;
            RightAnglePointsOnRing rightAngleExtension = GetRightAnglePointsOnRing(parentOffset, pickedPoint, bufferDistance, conversionsService);
            var (offsetLine, alternativeOffsetLine) = GetDifferenceFromBuffer(offsetBufferRing, rightAngleExtension.RightAngleStart, rightAngleExtension.RightAngleEnd, conversionsService);

            var correctHalfOffset = offsetLine.Length < alternativeOffsetLine.Length ? offsetLine : alternativeOffsetLine;
            return conversionsService.GetLineStringFromMultiLineString(correctHalfOffset);
        }

        /// <summary>
        /// Spends length along the side line around the mid point. Within 1 of either end, all of
        /// it runs from that end. Otherwise the line is cut at the point into two pieces, the
        /// shorter piece gets half first and the longer takes the rest, each measured from its end
        /// at the cut, and the halves are joined into one line.
        /// </summary>
        private static Geometry GetOffsetFromMidGeometry(LineString midPointGeometry, Point midPointOnGeometry, double length, ConversionsService conversionsService)
        {
            if (PointsAreEqual(midPointOnGeometry, midPointGeometry.StartPoint))
            {
                return GetOffsetHalfByLength(midPointGeometry, length, "START", conversionsService);
            }

            if (PointsAreEqual(midPointOnGeometry, midPointGeometry.EndPoint))
            {
                return GetOffsetHalfByLength(midPointGeometry, length, "END", conversionsService);
            }
            // A 0.01 disc splits the line into pieces; parts 0 and 1 are read and each is cast to
            // LineString.
            var buffer =  midPointGeometry.Difference(midPointOnGeometry.Buffer(.01));

            Geometry firstHalf;
            Geometry secondHalf;

            var lineFirstPart = (LineString)buffer.GetGeometryN(0);
            var lineSecondPart = (LineString)buffer.GetGeometryN(1);

            // By default the first piece ends at the cut and the second starts there; when the
            // first piece starts within 1 of the point, the roles flip and the first is measured
            // from its start, the second from its end.
            if (lineFirstPart.StartPoint.Buffer(1).Intersects(midPointOnGeometry))
            {
                //first part starts at the mid point
                if (lineFirstPart.Length < lineSecondPart.Length)
                {
                    // Half the length goes on the shorter piece first and the rest on the other, so
                    // a short piece makes the other one take up the shortfall. E.g. length 100
                    // with pieces 80 and 30: 50 is asked of the 30 piece, which returns 30, then
                    // 70 of the 80 piece.
                    firstHalf = GetOffsetHalfByLength(lineFirstPart, length / 2, "START", conversionsService);
                    secondHalf = GetOffsetHalfByLength(lineSecondPart, length - firstHalf.Length, "END", conversionsService);
                }
                else
                {
                    secondHalf = GetOffsetHalfByLength(lineSecondPart, length / 2, "END", conversionsService);
                    firstHalf = GetOffsetHalfByLength(lineFirstPart, length - secondHalf.Length, "START", conversionsService);
                }
            }
            else if (lineFirstPart.Length >= lineSecondPart.Length)
            {
                firstHalf = GetOffsetHalfByLength(lineSecondPart, length / 2, "START", conversionsService);
                secondHalf = GetOffsetHalfByLength(lineFirstPart, length - firstHalf.Length, "END", conversionsService);
            }
            else
            {
                secondHalf = GetOffsetHalfByLength(lineFirstPart, length / 2, "END", conversionsService);
                firstHalf = GetOffsetHalfByLength(lineSecondPart, length - secondHalf.Length, "START", conversionsService);
            }

            //join together
            var firstGeometry = conversionsService.GetLineStringFromMultiLineString(firstHalf);
            var secondGeometry = conversionsService.GetLineStringFromMultiLineString(secondHalf);
            // Pieces that both begin, or both end, within 0.2 of each other point in opposite
            // directions, so the second is reversed to run head to tail before the union.
            if (firstGeometry.StartPoint.Buffer(0.2).Intersects(secondGeometry.StartPoint) || firstGeometry.EndPoint.Buffer(0.2).Intersects(secondGeometry.EndPoint))
            {
                secondGeometry = conversionsService.ReverseLineString(secondGeometry);
            }
            return conversionsService.GetLineStringFromMultiLineString(firstGeometry.Union(secondGeometry), 0.05);
        }

        /// <summary>
        /// Takes the first length units of the line, walking from vertex 0 for "START" and from the
        /// last vertex for any other value. Whole segments are added while the running total stays
        /// below length; the segment that overshoots is cut back by a disc around its far vertex
        /// with the overshoot as radius. E.g. vertices (0,0), (30,0), (30,40), length 50: the first
        /// segment brings 30, the second would make 70, so a radius-20 disc around (30,40) leaves
        /// (30,0)–(30,20), for 50 in all.
        /// </summary>
        private static Geometry GetOffsetHalfByLength(LineString fullHalfGeometry, double length, string halfType, ConversionsService conversionsService)
        {
            var count = fullHalfGeometry.NumPoints;

            Geometry placeholder;
            Geometry placeholderMid;

            if (halfType == "START")
            {
                placeholder = new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(0));
                placeholderMid = new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(0));
                for (var pointCount = 0; pointCount < count - 1; pointCount++)
                {
                    // placeholderMid holds every segment so far, the current one included, and is
                    // used only for measuring; placeholder keeps the segments taken in full.
                    placeholderMid = placeholderMid.Union(new LineString(DistanceOp.NearestPoints(new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount)), new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount + 1)))));

                    if (placeholderMid.Length < length)
                    {
                        var segment = new LineString(DistanceOp.NearestPoints(new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount)),
                                                                                    new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount + 1))));
                        placeholder = placeholder.Union(segment);
                    }
                    else if (placeholderMid.Length > length)
                    {
                        var segment = new LineString(DistanceOp.NearestPoints(new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount)),
                                                                                   new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount + 1))));

                        var lengthRemaining = placeholderMid.Length - length;
                        var unionCap = (new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount + 1))).Buffer(lengthRemaining);


                        placeholder = placeholder.Union(segment.Difference(unionCap));

                        // The disc is a polygon approximation, so the cut can leave slightly more
                        // than length; the excess is trimmed by a disc at the result's start when
                        // that start lies within 0.02 of the cap, otherwise at its end.
                        if ((placeholder != null && placeholder.Length > length))
                        {
                            //reduce it by the shorter number
                            LineString placeholderAsLine = null;
                            if (placeholder is LineString)
                            {
                                placeholderAsLine = (LineString)placeholder;
                            }
                            if (placeholder is MultiLineString)
                            {
                                placeholderAsLine = conversionsService.GetLineStringFromMultiLineString(placeholder);
                            }
                            var lineToReduce = placeholderAsLine.StartPoint.Intersects(unionCap.Buffer(0.02)) ? placeholderAsLine.StartPoint : placeholderAsLine.EndPoint;
                            var lengthToReduceBy = placeholder.Length - length;
                            placeholder = placeholder.Difference(lineToReduce.Buffer(lengthToReduceBy));
                        }
                        return placeholder;
                    }
                    else
                    {
                        return placeholder;
                    }
                }
                // Reached when no segment overshoots; a result more than 0.2 over length is
                // trimmed around the last vertex.
                if (placeholder.Length > length + 0.2)
                {
                    var lengthToReduceBy = placeholder.Length - length;
                    return placeholder.Difference((new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(count - 1))).Buffer(lengthToReduceBy));
                }
                return placeholder;
            }

            // Mirror walk from the last vertex backwards; here the cut is applied to the whole
            // accumulated line, placeholderMid, instead of adding a trimmed segment to
            // placeholder.
            placeholder = new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(count-1));
            placeholderMid = new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(count - 1));
            for (var pointCount = count - 1; pointCount >= 1; pointCount--)
            {
                placeholderMid = placeholderMid.Union(new LineString(DistanceOp.NearestPoints(new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount)), new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount - 1)))));

                if (placeholderMid.Length < length)
                {
                    var segment = new LineString(DistanceOp.NearestPoints(new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount)),
                                                                                new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount - 1))));
                    placeholder = placeholder.Union(segment);
                }
                else if (placeholderMid.Length > length)
                {
                    var lengthRemaining = placeholderMid.Length - length;
                    // In this direction the far vertex of the current segment is pointCount − 1.
                    var unionCap = (new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(pointCount - 1))).Buffer(lengthRemaining);

                    placeholder = placeholderMid.Difference(unionCap);

                    

                    if (placeholder != null && placeholder.Length > length)
                    {
                        //reduce it by the shorter number
                        LineString placeholderAsLine = null;
                        if (placeholder is LineString)
                        {
                            placeholderAsLine = (LineString)placeholder;
                        }
                        if (placeholder is MultiLineString)
                        {
                            placeholderAsLine = conversionsService.GetLineStringFromMultiLineString(placeholder);
                        }

                        var lineToReduce = placeholderAsLine.StartPoint.Intersects(unionCap.Buffer(0.02)) ? placeholderAsLine.StartPoint : placeholderAsLine.EndPoint;
                        var lengthToReduceBy = placeholder.Length - length;
                        placeholder = placeholder.Difference(lineToReduce.Buffer(lengthToReduceBy));
                    }
                    return placeholder;
                }
                else
                {
                    return placeholder;
                }
            }
            // This trim is also centred on the last vertex, which is where this walk started.
            if (placeholder.Length > length + 0.2)
            {
                var lengthToReduceBy = placeholder.Length - length;
                return placeholder.Difference((new Point(fullHalfGeometry.CoordinateSequence.GetCoordinate(count - 1))).Buffer(lengthToReduceBy));
            }
            return placeholder;
        }

        /// <summary>
        /// Finds, on the buffer half facing the picked point, the points square to the line at its
        /// start (using the first segment) and at its end (using the last segment);
        /// GetMidPointGeometry cuts the ring at these two points.
        /// </summary>
        private static RightAnglePointsOnRing GetRightAnglePointsOnRing(LineString parentOffset, Point pickedPoint, double bufferDistance, ConversionsService conversionsService)
        {
            var correctBufferHalf = GetCorrectBufferHalf(parentOffset, pickedPoint, bufferDistance, conversionsService);

            var rightAngleStart = GetPointOnBuffer(correctBufferHalf, parentOffset.StartPoint, new Point(parentOffset.CoordinateSequence.GetCoordinate(1)));
            var rightAngleEnd = GetPointOnBuffer(correctBufferHalf, parentOffset.EndPoint, new Point(parentOffset.CoordinateSequence.GetCoordinate(parentOffset.NumPoints - 2)));

            return new RightAnglePointsOnRing
            {
                RightAngleStart = rightAngleStart,
                RightAngleEnd = rightAngleEnd
            };
        }

        /// <summary>
        /// Places the mark for one picked point on the ring. If the snapped point is exactly the
        /// start of the union's first part or the end of its last part, and no line meeting it
        /// lacks this extremity's flag, the road ends there and the mark is the point square to the
        /// end segment on the picked side. Otherwise the mark is the picked point when it lies on
        /// the ring (within 0.01), else the ring point nearest to it.
        /// </summary>
        private static Geometry GetBufferExtremity(Point snappedExtremityPoint, Point extremityPoint, Geometry offsetGeometriesUnited, Geometry offsetBufferRing,
                                                         List<ExtendedSqlGeometry> geometryList, double bufferDistance, string extremity, ConversionsService conversionsService)
        {
            Geometry bufferExtremity;
            // Reads the first and last parts of the union; the casts need each part to be a
            // LineString.
            var startLine = (LineString)offsetGeometriesUnited.GetGeometryN(0);
            var endLine = (LineString)offsetGeometriesUnited.GetGeometryN(offsetGeometriesUnited.NumGeometries - 1);

            //if snapped point is an extremity of the road
            if (snappedExtremityPoint.Equals(startLine.StartPoint) || snappedExtremityPoint.Equals(endLine.EndPoint))
            {
                //assume the geometry resides at an extremity
                var isExtremityGeom = true;

                //if at this point, other geometry also touches the extremity - isExtremityGeom = false
                foreach (var geom in geometryList)
                {
                    // A line touching the point without the START flag means the road carries on
                    // there, so the mark is not taken square from the road end.
                    if (extremity == "START" && geom.Geometry.Touches(snappedExtremityPoint) && !geom.IsStartGeometry)
                    {
                        isExtremityGeom = false;
                    }
                    if (extremity == "END" && geom.Geometry.Touches(snappedExtremityPoint) && !geom.IsEndGeometry)
                    {
                        isExtremityGeom = false;
                    }
                }

                if (isExtremityGeom)
                {
                    LineString extremityLine;
                    if (snappedExtremityPoint.Equals(startLine.StartPoint))
                    {
                        // Runs from the snapped end to its neighbour vertex, so GetPointOnBuffer
                        // builds its cross line at the snapped end.
                        extremityLine = new LineString(DistanceOp.NearestPoints(startLine.StartPoint, new Point(startLine.CoordinateSequence.GetCoordinate(1))));
                    }
                    else
                    {
                        extremityLine = new LineString(DistanceOp.NearestPoints(endLine.EndPoint, new Point(endLine.CoordinateSequence.GetCoordinate(endLine.NumPoints - 2))));
                    }
                    var correctBufferHalf = GetCorrectBufferHalf(extremityLine, extremityPoint, bufferDistance, conversionsService);
                    bufferExtremity = GetPointOnBuffer(correctBufferHalf, snappedExtremityPoint, new Point(extremityLine.CoordinateSequence.GetCoordinate(1)));
                }
                else
                {
                    //if point is not on the extremity
                    if (offsetBufferRing.Contains(extremityPoint) || offsetBufferRing.Intersects(extremityPoint.Buffer(0.01)))
                    {
                        bufferExtremity = extremityPoint;
                    }
                    else
                    {
                        // NearestPoints lists the ring's point first, so StartPoint is the picked
                        // point projected onto the ring.
                        bufferExtremity = (new LineString(DistanceOp.NearestPoints(offsetBufferRing, extremityPoint))).StartPoint;
                    }

                }
            }
            else
            {
                //if point is not on the extremity
                if (offsetBufferRing.Contains(extremityPoint) || offsetBufferRing.Intersects(extremityPoint.Buffer(0.01)))
                {
                    bufferExtremity = extremityPoint;
                }
                else
                {
                    bufferExtremity = (new LineString(DistanceOp.NearestPoints(offsetBufferRing, extremityPoint))).StartPoint;
                }
            }

            return bufferExtremity;
        }

        /// <summary>
        /// Single-line form: the road end is recognised within 0.01 of parentOffset's start or end,
        /// with no neighbouring lines to consult; the fallback matches the network overload.
        /// </summary>
        private static Geometry GetBufferExtremity(Point snappedExtremityPoint, Point extremityPoint, LineString parentOffset, Geometry offsetBufferRing, 
                                                        double bufferDistance, ConversionsService conversionsService)
        {
            Geometry bufferExtremity;

            if (snappedExtremityPoint.Intersects(parentOffset.StartPoint.Buffer(0.01)) || snappedExtremityPoint.Intersects(parentOffset.EndPoint.Buffer(0.01)))
            {
                LineString extremityLine;
                if (snappedExtremityPoint.Intersects(parentOffset.StartPoint.Buffer(0.01)))
                {
                    // Copies the coordinates into a new two-point line from the start to its next
                    // vertex.
                    extremityLine = new LineString(new[] { new Coordinate(parentOffset.StartPoint.X, parentOffset.StartPoint.Y), new Coordinate(parentOffset.GetCoordinateN(1).X, parentOffset.GetCoordinateN(1).Y) });
                }
                else
                {
                    extremityLine = new LineString(new[] { new Coordinate(parentOffset.EndPoint.X, parentOffset.EndPoint.Y), new Coordinate(parentOffset.GetCoordinateN(parentOffset.NumPoints - 2).X, parentOffset.GetCoordinateN(parentOffset.NumPoints - 2).Y) });
                }

                var correctBufferHalf = GetCorrectBufferHalf(extremityLine, extremityPoint, bufferDistance, conversionsService);
                bufferExtremity = GetPointOnBuffer(correctBufferHalf, snappedExtremityPoint, new Point(extremityLine.GetCoordinateN(1)));
            }
            else
            {
                //if point is not on the extremity
                if (offsetBufferRing.Contains(extremityPoint) || offsetBufferRing.Intersects(extremityPoint.Buffer(0.01)))
                {
                    bufferExtremity = extremityPoint;
                }
                else
                {
                    bufferExtremity = (new LineString(DistanceOp.NearestPoints(offsetBufferRing, extremityPoint))).StartPoint;
                }
            }

            return bufferExtremity;
        }

        /// <summary>
        /// Returns the half of the line's buffer ring on the picked point's side. The axis is
        /// extended well past both ends and those extensions cut the ring through its end caps into
        /// two halves; the half nearer the picked point wins. E.g. line (0,0)–(100,0), buffer 5,
        /// picked near (0,0): the extensions run from (100,0) to (5005,0) and from (0,0) to
        /// (−4905,0), cutting the ring at (105,0) and (−5,0) into an upper and a lower half.
        /// </summary>
        private static LineString GetCorrectBufferHalf(LineString line, Point pickedPoint, double bufferDistance, ConversionsService conversionsService)
        {
            var distanceLength = new LineString(DistanceOp.NearestPoints(pickedPoint, line.StartPoint));
            var distanceLengthEndPoint = new LineString(DistanceOp.NearestPoints(pickedPoint, line.EndPoint));

            // snappedPoint ends up as the end farther from the picked point and thisExtremity as
            // the nearer one; each is paired below with its neighbour vertex.
            var snappedAtStart = distanceLength.Length < distanceLengthEndPoint.Length;
            var snappedPoint = snappedAtStart ? line.EndPoint : line.StartPoint;
            var thisExtremity = snappedAtStart ? line.StartPoint : line.EndPoint;

            var snappedPoint2 = snappedAtStart ? line.GetPointN(line.NumPoints - 2) : line.GetPointN(1);
            var thisSecondCoord = snappedAtStart ? line.GetPointN(1) : line.GetPointN(line.NumPoints - 2);

            // The reach is measured from the neighbour vertex, so the extension overhangs the end
            // by bufferDistance + 5000 minus that segment's length.
            var extensionPoint = GetExtensionPoint(snappedPoint, snappedPoint2, bufferDistance + 5000);
            var extensionPointTwo = GetExtensionPoint(thisExtremity, thisSecondCoord, bufferDistance + 5000);

            var offsetBufferRing = ((Polygon)line.Buffer(bufferDistance)).ExteriorRing;

            var lineOne = new LineString(DistanceOp.NearestPoints(snappedPoint, extensionPoint));
            var lineTwo = new LineString(DistanceOp.NearestPoints(thisExtremity, extensionPointTwo));

            //split polygon exterior into two parts
            var placeholder =  GetDifferenceFromBuffer(offsetBufferRing, lineOne, lineTwo, conversionsService);

            // Item1 is the piece meeting both cutters and Item2 the rest; which one faces the
            // picked point is settled below.
            var correctBufferHalf = placeholder.Item1;
            var alternateBufferHalf = placeholder.Item2;

            // Distance from each half to the picked point, taken as the length of the
            // nearest-points segment.
            var linePart1 = new LineString(DistanceOp.NearestPoints(correctBufferHalf, pickedPoint));
            var linePart2 = new LineString(DistanceOp.NearestPoints(alternateBufferHalf, pickedPoint));

            return linePart1.Length < linePart2.Length ? correctBufferHalf : alternateBufferHalf;
        }

        /// <summary>
        /// Returns the point distance away from endPoint in the direction of startPoint, or
        /// startPoint when the two are equal, which also avoids a division by zero. E.g. start
        /// (0,0), end (10,0), distance 5: ratioX = (0 − 10) / 10 × 5 = −5, giving (5,0); with
        /// distance 30 it would be (−20,0), past startPoint.
        /// </summary>
        private static Point GetExtensionPoint(Point startPoint, Point endPoint, double distance)
        {

            if (startPoint.Equals(endPoint))
            {
                return startPoint;
            }

            LineString newLineStr = new LineString(DistanceOp.NearestPoints(startPoint, endPoint));
            var ratioX = (startPoint.X - endPoint.X) / (newLineStr).Length * distance;
            var ratioY = (startPoint.Y - endPoint.Y) / (newLineStr).Length * distance;

            var extensionX = endPoint.X + ratioX;
            var extensionY = endPoint.Y + ratioY;

            return new Point(new Coordinate(extensionX, extensionY));
        }

        /// <summary>
        /// Splits the ring where the two cutters cross it, removing bits about 0.001 wide, and
        /// returns the piece meeting both cutters plus the union of all other pieces as one line.
        /// Pieces reaching only one cutter are fragments of the other half and are merged. The
        /// split must give at least two pieces, since the last list entry is read.
        /// </summary>
        private static (LineString, LineString) GetDifferenceFromBuffer(Geometry ring, Geometry geometryOne, Geometry geometryTwo, ConversionsService conversionsService)
        {
            var splitter = ring.Difference(geometryOne.Buffer(.001).Intersection(ring.Buffer(.001))).Difference(geometryTwo.Buffer(.001).Intersection(ring.Buffer(.001)));

            LineString mainGeom = (LineString)splitter.GetGeometryN(0);
            var lineStringList = new List<LineString>();
            for (var geomNum = 1; geomNum < splitter.NumGeometries; geomNum++)
            {
                //join the ones that touch at both ends together
                if (splitter.GetGeometryN(geomNum).Intersects(geometryOne.Buffer(.01)) && splitter.GetGeometryN(geomNum).Intersects(geometryTwo.Buffer(.01)))
                {
                    lineStringList.Add(mainGeom);
                    mainGeom = (LineString)splitter.GetGeometryN(geomNum);
                }
                else
                {
                    lineStringList.Add((LineString)splitter.GetGeometryN(geomNum));
                }
            }

            // Starts from the last listed piece and unions the others onto it before merging into
            // one line.
            Geometry alternateBufferHalf = lineStringList[lineStringList.Count - 1];

            for (var lineNum = 0; lineNum < lineStringList.Count - 1; lineNum++)
                alternateBufferHalf = alternateBufferHalf.Union(lineStringList[lineNum]);

            var alternateBufferHalfAsLine = conversionsService.GetLineStringFromMultiLineString(alternateBufferHalf);
            return (mainGeom, alternateBufferHalfAsLine);
        }

        /// <summary>
        /// Finds where a 40-long cross line, square to the segment at snappedPoint, meets the
        /// buffer half. A single crossing is returned as it is; with several, the second point of
        /// the MultiPoint. With none, the half's end within 0.05 of the cross line is used, else
        /// its start. The cross line reaches 20 each side, so it meets the half only when the
        /// buffer distance is within that reach.
        /// </summary>
        private static Geometry GetPointOnBuffer(LineString bufferHalf, Point snappedPoint, Point secondToSnappedPoint)
        {
            var lineCap = GetLineStringCap(snappedPoint, secondToSnappedPoint);

            var intersection = lineCap.Intersection(bufferHalf);

            if (intersection is Point)
            {
                return intersection;
            }

            if (intersection is MultiPoint multiPoint)
            {
                return multiPoint.GetGeometryN(1);
            }

            if (bufferHalf.EndPoint.Buffer(.05).Intersects(lineCap))
            {
                return bufferHalf.EndPoint;
            }

            return bufferHalf.StartPoint;
        }

        /// <summary>
        /// Builds a segment of length 40 centred on pointOne and square to the direction pointTwo →
        /// pointOne. E.g. pointOne (0,0), pointTwo (10,0): the unit vector is (−1,0), giving ends
        /// (0,20) and (0,−20). When the points coincide the vector stays (0,0) and both ends
        /// collapse onto pointOne.
        /// </summary>
        private static LineString GetLineStringCap(Point pointOne, Point pointTwo)
        {
            var dx = pointOne.X - pointTwo.X;
            var dy = pointOne.Y - pointTwo.Y;
            var length = Math.Sqrt(dx * dx + dy * dy);
        
            if (length != 0)
            {
                dx /= length;
                dy /= length;
            }

            // capLength / 2 is integer division, which is exactly 20 here before the
            // multiplication by a double.
            const int capLength = 40;

            var endPointCapOneX = pointOne.X + capLength / 2 * dy;
            var endPointCapOneY = pointOne.Y - capLength / 2 * dx;

            var endPointCapTwoX = pointOne.X - capLength / 2 * dy;
            var endPointCapTwoY = pointOne.Y + capLength / 2 * dx;

            return new LineString(new[] { new Coordinate(endPointCapOneX, endPointCapOneY), new Coordinate(endPointCapTwoX, endPointCapTwoY) });
        }

        #endregion
    }
}
