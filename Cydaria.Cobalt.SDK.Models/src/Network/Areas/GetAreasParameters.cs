using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Network.Areas
{
    /// <summary>
    /// Params for Get Areas for Area endpoint.
    /// </summary>
    public class GetAreasParameters : PagedResultParameters<Area>
    {
    }
}
