/*
 * MvvmCross messenger message whose only content is the publishing sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class PreviousPageMessage : MvxMessage
    {
        public PreviousPageMessage(object sender)
            : base(sender) { }
    }
}
