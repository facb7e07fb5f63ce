using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Maps.Authentication
{
    /// <summary>
    /// Object to hold the parameters used when calling Authentication
    /// </summary>
    public class PortalToken
    {
        /// <summary>
        /// The portal token
        /// </summary>
        public string Token;

        /// <summary>
        /// Value representing if the portal url is Ssl. 
        /// </summary>
        public bool Ssl;

        /// <summary>
        /// The expiry time of the portal toke. This value comes directly from the portal.
        /// </summary>
        public decimal Expires;
    }
}
