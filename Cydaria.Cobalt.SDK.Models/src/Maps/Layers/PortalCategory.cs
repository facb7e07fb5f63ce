using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Maps.Layers
{
    /// <summary>
    /// Object holding an portal category.
    /// These are the top level configuration applied buy an operator
    /// on the portal.
    /// </summary>
    public class PortalCategory
    {
        /// <summary>
        /// Portal category title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// portal category Category.
        /// </summary>
        public IEnumerable<PortalCategory> Categories { get; set; }
    }
}
