/*
 * Contract for fetching operational layers, either the general set or the tablet gad set, each
 * request taking a LayersParameters value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Maps.Layers;

namespace Cydaria.Cobalt.SDK.Maps.Layers
{
    public interface ILayersDataService
    {
        Task<IEnumerable<OperationalLayer>> GetLayersAsync(LayersParameters layersParameters);
        Task<IEnumerable<OperationalLayer>> GetTabletGadLayersAsync(LayersParameters layersParameters);
    }
}
