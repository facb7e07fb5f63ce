/*
 * Payload-free MvvmCross messenger message identified only by its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class SnapMessage : MvxMessage
    {
        public SnapMessage(object sender)
            : base(sender) { }
    }
}
