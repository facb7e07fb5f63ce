/*
 * Carries a slope geometry Guid with the inherited package identifier.
 */
using System;

namespace Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry
{
    public class SlopeGeometryContentsNavParam : BaseNavParam
    {
        public Guid SlopeGeometryId { get; set; }
    }
}
