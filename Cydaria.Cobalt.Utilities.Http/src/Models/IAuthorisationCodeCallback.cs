namespace Cydaria.Cobalt.Utilities.Http.Models
{
    using System;

    /// <summary>
    /// Interface for receiving an authorisation code after redirection from an external service.
    /// </summary>
    public interface IAuthorisationCodeCallback
    {
        /// <summary>
        /// Event that will be invoked when the authorisation code has been returned from 
        /// the external service, will signal any other awaiting services.
        /// </summary>
        event EventHandler<string> AuthorisationCodeReturnedEvent;

        /// <summary>
        /// Method invoked by the callback controller after the authorisation
        /// code has been received.
        /// </summary>
        /// <param name="authorisationCode">
        /// The authorisation code.
        /// </param>
        void OnAuthorisationCodeReturned(string authorisationCode);
    }
}
