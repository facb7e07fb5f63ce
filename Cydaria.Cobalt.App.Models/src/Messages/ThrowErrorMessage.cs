/*
 * MvvmCross messenger message carrying no error details, only the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class ThrowErrorMessage : MvxMessage
    {
        public ThrowErrorMessage(object sender)
            : base(sender) { }
    }
}
