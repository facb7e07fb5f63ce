/*
 * Starts with a new Package, which draws its own fresh Guid. Also holds an extents string and a
 * geotechnical asset list that is null until set.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.Packages.NewPackage
{
    public class NewPackageNavParam
    {
        public Package Package { get; set; } = new Package();
        public string Extents { get; set; }
        public IEnumerable<GeotechnicalAsset> GeotechnicalAssets { get; set; }
    }
}
