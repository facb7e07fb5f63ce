namespace Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries
{
    /// <summary>
    /// This class holds the parameters used when calling GetIamsNetworkGeometries against the API
    /// </summary>
    public class GetIamsNetworkGeometriesParameters
    {
        /// <summary>An optional geometry<see cref="string"/> (well-known text).</summary>
        public string Geometry { get; set; }
    }
}
