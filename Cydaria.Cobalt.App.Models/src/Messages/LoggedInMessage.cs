/*
 * MvvmCross messenger message with no data other than its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class LoggedInMessage : MvxMessage
    {
        public LoggedInMessage(object sender)
            : base(sender) { }
    }
}
