using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Maps.Layers
{
    /// <summary>
    /// Object holding an operational layer.
    /// These are the 'folders' in ITE.
    /// </summary>
    public class OperationalLayer
    {
        /// <summary>
        /// Operational layer id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Operational layer type.
        /// </summary>
        public string LayerType { get; set; }

        /// <summary>
        /// Operational layer URL - Cobalt portal map.
        /// This will be configured to include a User and Password parameter for the tokenized requests
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Operational layer opacity.
        /// </summary>
        public decimal Opacity { get; set; }

        /// <summary>
        /// Operational layer Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Operational layer Visibility.
        /// </summary>
        public bool Visibility { get; set; }

        /// <summary>
        /// Operational layer Id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Operational layer Categories.
        /// </summary>
        public IEnumerable<string> Category { get; set; }

        /// <summary>
        /// Operational layer Tags.
        /// </summary>
        public IEnumerable<string> Tags { get; set; }

        /// <summary>
        /// Popup template associated with this operational layer.
        /// </summary>
        public string PopupTemplateScript { get; set; }
    }
}
