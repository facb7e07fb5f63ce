/*
 * Text holder for a popup value; the empty constructor leaves Text null.
 */
namespace Cydaria.Cobalt.App.Models.Popup
{
    public class PopupValue
    {
        public string Text { get; set; }

        public PopupValue() { }

        public PopupValue(string text)
        {
            Text = text;
        }
    }
}
