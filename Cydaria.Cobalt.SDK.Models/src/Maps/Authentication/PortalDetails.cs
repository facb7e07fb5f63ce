using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Maps.Authentication
{
    /// <summary>
    /// Object to hold the portal details returned from the authenticate method
    /// </summary>
    public class PortalDetails
    {
        /// <summary>
        /// The portal url
        /// </summary>
        public string PortalUrl { get; set; }

        /// <summary>
        /// The referer
        /// </summary>
        public string Referer { get; set; }

        /// <summary>
        /// Token Expiry
        /// </summary>
        public string Expiration { get; set; }

        /// <summary>
        /// Default Map attributes
        /// </summary>
        public PortalMap DefaultMap { get; set; }

        /// <summary>
        /// Geotechnical Map attributes
        /// </summary>
        public PortalMap GeotechnicalMap { get; set; }

        /// <summary>
        /// Reports Map attributes
        /// </summary>
        public PortalMap ReportsMap { get; set; }
    }
}
