/*
 * Payload-free MvvmCross message; only the sender is carried to subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class NextPageMessage : MvxMessage
    {
        public NextPageMessage(object sender)
            : base(sender) { }
    }
}
