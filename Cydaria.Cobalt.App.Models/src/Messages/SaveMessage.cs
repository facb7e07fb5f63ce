/*
 * MvvmCross messenger message with no fields beyond the constructor's sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class SaveMessage : MvxMessage
    {
        public SaveMessage(object sender)
            : base(sender) { }
    }
}
