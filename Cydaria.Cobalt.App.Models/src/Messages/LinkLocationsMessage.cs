/*
 * MvvmCross messenger message carrying nothing but the sender passed in.
 */
using MvvmCross.Plugin.Messenger;

namespace Cydaria.Cobalt.App.Models.Messages
{
    public class LinkLocationsMessage : MvxMessage
    {
        public LinkLocationsMessage(object sender)
            : base(sender) { }
    }
}
