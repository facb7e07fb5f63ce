/*
 * Describes a one-button notice whose button text defaults to Ok and whose callback defaults to a
 * no-op.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class InformationMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public Action Callback { get; set; } = () => { };
        /// <summary>
        /// Builds a new instance on every read, so edits to one returned copy never affect the
        /// next.
        /// </summary>
        public static InformationMessage ConnectivityProblemMessage => new InformationMessage
        {
            Title = "Check Internet Connection",
            Message = "There is currently no internet connection. Please check your connection and try again."
        };
    }
}
