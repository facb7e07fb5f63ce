using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Maps.Layers;

namespace Cydaria.Cobalt.App.Services.Maps.Layers
{
    public interface ILayersService
    {
        /// <summary>
        /// Gets a list of layer Models of type Tablet_GAD from ArcGis MapService instance 
        /// </summary>
        /// <param name="token">Authentication token required to retrieve data from Authenticated MapService</param>
        Task<IEnumerable<OperationalLayer>> GetTabletGadLayers(string token);

        /// <summary>
        /// Chooses from layers already fetched, so no token is needed here.
        /// </summary>
        string GetBaseMapUri(IEnumerable<OperationalLayer> layers);

        /// <summary>
        /// Works on the same fetched layer list as the base map lookup.
        /// </summary>
        string GetAerialPhotographyLayerUri(IEnumerable<OperationalLayer> layers);
    }
}
