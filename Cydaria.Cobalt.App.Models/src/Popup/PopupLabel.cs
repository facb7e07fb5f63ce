/*
 * Text holder for a popup label, set through the constructor or the property.
 */
namespace Cydaria.Cobalt.App.Models.Popup
{
    public class PopupLabel
    {
        public string Text { get; set; }

        public PopupLabel() { }

        public PopupLabel(string text)
        {
            Text = text;
        }
    }
}
