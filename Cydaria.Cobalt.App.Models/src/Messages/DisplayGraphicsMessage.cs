/*
 * Payload-free MvvmCross messenger message; subscribers see only the sender that published it.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class DisplayGraphicsMessage : MvxMessage
    {
        public DisplayGraphicsMessage(object sender)
            : base(sender) { }
    }
}
