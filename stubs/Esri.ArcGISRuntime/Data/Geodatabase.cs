// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): mobile
// geodatabases. Their file format is Esri's own, so none can be opened here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Esri.ArcGISRuntime.Data
{
    public sealed class GeodatabaseFeatureTable : FeatureTable
    {
        private GeodatabaseFeatureTable() : base(Enumerable.Empty<Field>())
        {
        }
    }

    public sealed class Geodatabase
    {
        private Geodatabase()
        {
        }

        public IReadOnlyList<GeodatabaseFeatureTable> GeodatabaseFeatureTables { get; } = Array.Empty<GeodatabaseFeatureTable>();

        /// <summary>
        /// Fails: a mobile geodatabase is in Esri's file format, which this stand-in cannot read.
        /// </summary>
        public static Task<Geodatabase> OpenAsync(string path) =>
            Task.FromException<Geodatabase>(new NotSupportedException(
                $"Cannot open the geodatabase '{path}': the Esri mobile geodatabase format is not supported by this stand-in of the ArcGIS Runtime."));

        public void Close()
        {
        }
    }
}
