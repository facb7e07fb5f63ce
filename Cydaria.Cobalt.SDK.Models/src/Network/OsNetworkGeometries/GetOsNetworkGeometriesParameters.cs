/*
 * Holds the single geometry string sent as the parameters when requesting OS network geometries.
 */
namespace Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries
{
    public class GetOsNetworkGeometriesParameters
    {
        public string Geometry { get; set; }
    }
}
