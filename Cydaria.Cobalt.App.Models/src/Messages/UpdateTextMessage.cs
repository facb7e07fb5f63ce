/*
 * MvvmCross messenger message carrying a Text string, set after construction, alongside its
 * sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class UpdateTextMessage : MvxMessage
    {
        public string Text { get; set; }

        public UpdateTextMessage(object sender)
            : base(sender) { }
    }
}
