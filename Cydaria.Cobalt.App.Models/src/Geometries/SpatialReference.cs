/*
 * Holds a spatial reference WKID as text, such as "27700".
 */
namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class SpatialReference
    {
        public string Wkid { get; set; }
    }
}
