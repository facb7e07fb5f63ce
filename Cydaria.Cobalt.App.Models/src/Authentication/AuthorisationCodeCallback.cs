using Cydaria.Cobalt.Utilities.Http.Models;
using Cydaria.Cobalt.App.Models.Messages;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;

namespace Cydaria.Cobalt.App.Models.Authentication
{
    /// <summary>
    /// Callback implementation for user authentication
    /// </summary>
    public class AuthorisationCodeCallback:
        IAuthorisationCodeCallback
    {
        /// <summary>
        /// The 'Handler' for when the system authorisation code is returned
        /// </summary>
        public event EventHandler<string> AuthorisationCodeReturnedEvent;

        /// <summary>
        /// Notifies the callback that the system authorisation code is returned
        /// </summary>
        /// <param name="authorisationCode"></param>
        public void OnAuthorisationCodeReturned(string authorisationCode)
        {
            // Nothing is published and the code is not passed on when there are no subscribers, so
            // the login message only goes out if a handler is attached.
            if (AuthorisationCodeReturnedEvent != null)
            {
                //notifies the subscribers that the app has logged in
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new LoggedInMessage(this)); ;
                // The LoggedInMessage is published before handlers get the code, so messenger
                // subscribers see the login before the code is used. The event is not captured in
                // a local, so it is read twice.
                AuthorisationCodeReturnedEvent.Invoke(this, authorisationCode);
            }
        }
    }
}
