using System;
using System.ComponentModel.DataAnnotations;


namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical Vegetation
    /// </summary>
    public class Vegetation : InventoryItem
    {
        /// <summary>
        /// Unique Identifier for Bare Ground
        /// </summary>
        public Guid? BareGround { get; set; }

        /// <summary>
        /// Unique Identifier for Grass
        /// </summary>
        public Guid? Grass { get; set; }

        /// <summary>
        /// Unique Identifier for Brambles
        /// </summary>
        public Guid? Brambles { get; set; }

        /// <summary>
        /// Unique Identifier for Shrubs
        /// </summary>
        public Guid? Shrubs { get; set; }

        /// <summary>
        /// Unique Identifier for Trees
        /// </summary>
        public Guid? Trees { get; set; }

        /// <summary>
        /// Unique Identifier for Shrub Height
        /// </summary>
        public Guid? ShrubHeight { get; set; }

        /// <summary>
        /// Unique Identifier for Tree Height
        /// </summary>
        public Guid? TreeHeight { get; set; }
    }
}
