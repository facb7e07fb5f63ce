/*
 * A combo box that keeps the stock ComboBox look and, each time its template is applied,
 * subscribes to the Loaded event of the template part named "ScrollViewer".
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Form.Inputs
{
    public partial class ExtendedComboBox : ComboBox
    {
        private ScrollViewer _scrollViewer;

        public ExtendedComboBox()
        {
            // Pointing the style key at ComboBox reuses the platform template.
            this.DefaultStyleKey = typeof(ComboBox);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            _scrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;

            // If the template has no such part, the field stays null and no handler is attached.
            if (_scrollViewer != null)
            {
                _scrollViewer.Loaded += OnScrollViewerLoaded;
            }
        }
    }
}
