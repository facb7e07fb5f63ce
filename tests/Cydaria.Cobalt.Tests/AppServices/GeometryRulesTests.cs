/*
 * Exercises GeometriesService, OffsetCalculationsService and ConversionsService against one
 * straight line parsed from WKT. The tests cover snapping a picked point onto the line, building
 * offsets from two picks or around a mid point, refusing an offset that meets another road, and
 * turning WKT into point lists and joined lines. xUnit builds a new instance of this class for
 * each test, so every test gets a fresh road and fresh services. The constructor registers a
 * console log provider in the MvvmCross container before it creates GeometriesService.
 */
using System.Collections.Generic;
using System.Linq;
using Cydaria.Cobalt.App.Models.Exceptions;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.OffsetCalculations;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross;
using MvvmCross.Logging;
using NetTopologySuite.Geometries;
using Xunit;

namespace Cydaria.Cobalt.Tests.AppServices
{
    // The location rules the map jobs rest on, on a 100 m road running east (British National Grid metres).
    [Collection("App")]
    public class GeometryRulesTests
    {
        private readonly ConversionsService _conversions = new ConversionsService();
        private readonly Geometry _road;
        private readonly GeometriesService _geometries;

        public GeometryRulesTests()
        {
            // This is registered first, so a log provider is already in the container when the
            // service below is created.
            Mvx.IoCProvider.RegisterSingleton<IMvxLogProvider>(new MvxConsoleLogProvider());
            // The road runs from easting 450000 to 450100 at a fixed northing. Along it, chainage
            // equals easting minus 450000: for example, easting 450050 is chainage 50.
            _road = _conversions.GetGeometryFromString("LINESTRING (450000 500000, 450100 500000)");
            _geometries = new GeometriesService();
        }

        /// <summary>
        /// SimplePoint holds decimal coordinates, so the double arguments are cast to decimal.
        /// </summary>
        private static SimplePoint At(double easting, double northing) =>
            new SimplePoint { GpsEasting = (decimal)easting, GpsNorthing = (decimal)northing };

        /// <summary>
        /// The picks sit at chainage 20 and chainage 80, each the given distance off the road
        /// (positive is north, negative is south). The snaps sit on the road at the same eastings,
        /// and the buffer is 5 m.
        /// </summary>
        private CreateGeometryOffsetResult OffsetBetweenPicks(double startSide, double endSide) =>
            _geometries.CreateGeometryOffset(new CreateGeometryOffsetParameters
            {
                Geometry = new Offset { Geometry = _road },
                PickedStartPoint = At(450020, 500000 + startSide),
                PickedEndPoint = At(450080, 500000 + endSide),
                SnappedStartPoint = At(450020, 500000),
                SnappedEndPoint = At(450080, 500000),
                BufferDistance = 5
            });

        [Fact]
        public void SnapLandsOnTheGeometryWithItsChainage_AndAPickOver200mAwayIsRefused()
        {
            // A pick 10 m north at easting 450050 snaps straight down to (450050, 500000), which
            // is chainage 50.
            var snap = _geometries.CreateGeometrySnap(new CreateGeometrySnapParameters { PickedPoint = At(450050, 500010), Geometry = new Offset { Geometry = _road } });

            Assert.Equal((450050m, 500000m, 50m), (snap.GpsEasting.Value, snap.GpsNorthing.Value, snap.Chainage.Value));
            // A pick 250 m north is beyond the 200 m reach named in the test, so no snap is made
            // and NoGeometryException is thrown.
            Assert.Throws<NoGeometryException>(() => _geometries.CreateGeometrySnap(
                new CreateGeometrySnapParameters { PickedPoint = At(450050, 500250), Geometry = new Offset { Geometry = _road } }));
        }

        [Fact]
        public void OffsetBetweenTwoPicksRunsAlongThePickedSideOfTheRoad()
        {
            // Both picks are 5 m south, so the result lies on the south side.
            var result = OffsetBetweenPicks(-5, -5);

            var centre = Assert.IsType<LineString>(result.CenterOffset.Geometry);
            var buffer = Assert.IsType<LineString>(result.BufferOffset.Geometry);
            // The centre line runs 0.01 m south of the road at 499999.99, and the buffer runs at
            // 499995, which is the 5 m buffer distance. The centre starts at 450020.01, and its
            // length is 80 − 20 = 60 m to one decimal place.
            Assert.All(centre.Coordinates, c => Assert.Equal(499999.99, c.Y, 6));
            Assert.All(buffer.Coordinates, c => Assert.Equal(499995, c.Y, 6));
            Assert.Equal(450020.01, centre.StartPoint.X, 6);
            Assert.Equal(60, result.CenterOffset.Length, 1);
            Assert.Equal((20m, 80m), (result.StartChainage, result.EndChainage));
        }

        [Fact]
        public void OffsetBetweenPicksOnEitherSideOfTheRoadIsRefused()
        {
            // The start pick is 5 m north and the end pick 5 m south, so the picks lie on opposite
            // sides of the road.
            Assert.Throws<OffsetInvalidPickedPointsDifferentSideOfRoadException>(() => OffsetBetweenPicks(5, -5));
        }

        [Fact]
        public void OffsetAroundAMidPointSpansTheLengthWithTheStartAtTheLowerChainage()
        {
            // A 40 m length around a mid point at chainage 50 should run from 30 to 70, which is
            // 50 ± 20. Start and end are rounded before comparing because they need not come out
            // whole. On this road the eastings 450030 and 450070 match those chainages.
            var result = _geometries.CreateGeometryOffset(new CreateGeometryOffsetMiddlePointParameters
            {
                Geometry = new Offset { Geometry = _road },
                PickedMidPoint = At(450050, 499995),
                SnappedMidPoint = At(450050, 500000),
                Length = 40,
                BufferDistance = 5
            });

            Assert.Equal((30m, 50m, 70m), (decimal.Round(result.StartLocation.Chainage.Value), result.MidLocation.Chainage.Value, decimal.Round(result.EndLocation.Chainage.Value)));
            Assert.Equal(450030m, decimal.Round(result.StartLocation.SnapEastingOS.Value));
            Assert.Equal(450070m, decimal.Round(result.EndLocation.SnapEastingOS.Value));
            Assert.Equal(450030, Assert.IsType<LineString>(result.CenterOffset.Geometry).StartPoint.X, 0);
        }

        [Fact]
        public void OffsetThatCrossesAnotherRoadIsRefused()
        {
            // This offset runs 5 m south of the road, from chainage 20 to 80. The side road runs
            // north along easting 450050 up to 499999, so it crosses the offset's northing of
            // 499995. The lay-by runs parallel at 499980 and never touches the offset.
            var offset = (LineString)_conversions.GetGeometryFromString("LINESTRING (450020 499995, 450080 499995)");
            var crossingRoad = new OsNetworkGeometry { ToId = "side road", Geometry = "LINESTRING (450050 499900, 450050 499999)" };
            var roadBehind = new OsNetworkGeometry { ToId = "lay-by", Geometry = "LINESTRING (450020 499980, 450080 499980)" };
            var calculations = new OffsetCalculationsService();

            // No assertion is made here: this call passes only if it throws nothing when the
            // lay-by is the sole other road.
            calculations.OffsetIsValid(offset, _road, new List<OsNetworkGeometry> { roadBehind });
            Assert.Throws<OffsetInvalidIntersectsOtherGeometryException>(() =>
                calculations.OffsetIsValid(offset, _road, new List<OsNetworkGeometry> { roadBehind, crossingRoad }));
        }

        [Theory]
        [InlineData("POINT (450010 500020)", "450010,500020")]
        [InlineData("MULTILINESTRING ((0 0, 1 0, 2 0), (2 1, 3 1, 4 1))", "0,0 1,0 2,0 2,1 3,1 4,1")]
        public void WktGeometryComesOutAsItsPointsInOrder(string wkt, string expected)
        {
            // A point gives one pair. A multi-part line gives every part's points in stored order,
            // so the second case lists all six.
            var points = _conversions.GetPointListFromGeometry(_conversions.GetGeometryFromString(wkt));

            Assert.Equal(expected, string.Join(" ", points.Select(p => $"{p.GpsEasting},{p.GpsNorthing}")));
        }

        [Fact]
        public void MultiPartLineIsJoinedIntoOneLineWithPartsInOrder()
        {
            // The part ending at (10 0) is stored second. Joining still starts the line at (0 0),
            // and the shared point (10 0) appears only once.
            var parts = _conversions.GetGeometryFromString("MULTILINESTRING ((10 0, 20 0, 30 5), (0 0, 10 0))");

            Assert.Equal("LINESTRING (0 0, 10 0, 20 0, 30 5)", _conversions.GetLineStringFromMultiLineString(parts).ToString());
        }
    }
}
