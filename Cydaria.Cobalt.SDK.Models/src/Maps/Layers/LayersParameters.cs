using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Maps.Layers
{
    /// <summary>
    /// Params for Get for Layers endpoint.
    /// </summary>
    public class LayersParameters
    {
        /// <summary>
        /// Authentication token for the Cobalt Map.
        /// </summary>
        [Required()]
        public string MapToken { get; set; }
    }
}
