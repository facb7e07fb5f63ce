/*
 * MvvmCross messenger message with no payload beyond the sender given to its constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class CancelFormMessage : MvxMessage
    {
        public CancelFormMessage(object sender)
            : base(sender) { }
    }
}
