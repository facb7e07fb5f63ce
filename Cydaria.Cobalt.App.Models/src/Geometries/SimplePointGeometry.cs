/*
 * Point with decimal coordinates. The numeric constructor sets spatial reference 27700. The WKT
 * constructor turns "POINT (10 20)" into x 10 and y 20 and leaves spatialReference null.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class SimplePointGeometry
    {
        public decimal x { get; set; }
        public decimal y { get; set; }
        public SpatialReference spatialReference { get; set; }
        public SimplePointGeometry(decimal x, decimal y)
        {
            this.x = x;
            this.y = y;
            spatialReference = new SpatialReference() { Wkid = "27700" };
        }
        public SimplePointGeometry(string wktLineString)
        {
            var wktPoint = wktLineString.Trim(new[] { 'P', 'O', 'I', 'N', 'T', ' ', '(', ')' });
            x = Convert.ToDecimal(wktPoint.Split(' ')[0]);
            y = Convert.ToDecimal(wktPoint.Split(' ')[1]);
        }
    }
}
