/*
 * Flat display row in which chainage is nullable, length and angle are required integers, and
 * height is a double.
 */
namespace Cydaria.Cobalt.App.Models.SlopeGeometries
{
    public class SlopeGeometrySummary
    {
        public int ID { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public int? Chainage { get; set; }
        public int Length { get; set; }
        public int Angle { get; set; }
        public double Height { get; set; }
        public string Description { get; set; }
    }
}
