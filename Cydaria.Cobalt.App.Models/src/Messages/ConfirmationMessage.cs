/*
 * Describes a yes/no prompt. The button texts default to Yes and No, and the callback defaults to
 * a no-op, so calling it before assignment does nothing.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class ConfirmationMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string YesText { get; set; } = "Yes";
        public string NoText { get; set; } = "No";
        public Action<bool> ConfirmationCallback { get; set; } = b => { };
    }
}
