/*
 * Fetches the operational layers for a map token from the layers data service and picks layer URLs
 * out of such a list by tag. Both lookups walk the list in order and return the Url of the first
 * layer whose Tags contain the wanted tag, so if several layers carry it, the earliest wins. When
 * no layer matches, they log an error and return null instead of throwing, so callers must check
 * for null.
 */
using Cydaria.Cobalt.SDK.Maps.Layers;
using Cydaria.Cobalt.SDK.Models.Maps.Layers;
using MvvmCross.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Maps.Layers
{
    public class LayersService : ILayersService
    {
        private readonly IMvxLog _log;
        private readonly ILayersDataService _layersDataService;

        public LayersService(ILayersDataService layersDataService, IMvxLogProvider logProvider)
        {
            _layersDataService = layersDataService;
            _log = logProvider.GetLogFor<LayersService>();
        }

        /// <summary>
        /// The token is wrapped in a LayersParameters and the awaited result is passed back
        /// unchanged.
        /// </summary>
        public async Task<IEnumerable<OperationalLayer>> GetTabletGadLayers(string token)
        {
            return await _layersDataService.GetTabletGadLayersAsync(new LayersParameters { MapToken = token });
        }

        public string GetBaseMapUri(IEnumerable<OperationalLayer> layers)
        {
            foreach (OperationalLayer layer in layers)
            {
                if (layer.Tags.Contains("BASE"))
                {
                    return layer.Url;
                }
            }

            // Reached only after every layer has been checked, including when the list is empty.
            _log.Error("No layer found for the tag: BASE");
            return null;
        }

        public string GetAerialPhotographyLayerUri(IEnumerable<OperationalLayer> layers)
        {
            foreach (OperationalLayer layer in layers)
            {
                if (layer.Tags.Contains("AERIAL_PHOTOGRAPHY"))
                {
                    return layer.Url;
                }
            }

            _log.Error("No layer found for the tag: AERIAL_PHOTOGRAPHY");
            return null;
        }
    }
}
