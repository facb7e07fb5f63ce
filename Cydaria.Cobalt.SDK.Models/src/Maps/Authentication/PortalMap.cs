using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Maps.Authentication
{
    /// <summary>
    /// Object to hold the parameters used when calling Authentication
    /// </summary>
    public class PortalMap
    {
        /// <summary>
        /// The map item id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The map item username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The map item password
        /// </summary>
        public string Password { get; set; }
    }
}
