/*
 * Holds four pieces of caller-supplied content (body, buttons, title, subtitle) as dependency
 * properties, so markup can set, bind or style them on this control. Each is typed object and
 * starts as null. The constructor only loads the control's markup.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Core;
using Windows.UI.Xaml.Input;
using Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Form
{
    public sealed partial class FormControl : UserControl
    {
        /// <summary>
        /// Registered under "FormContent", the same name as its wrapper; any object is accepted
        /// because the registered type is object.
        /// </summary>
        public static readonly DependencyProperty FormContentProperty = DependencyProperty.Register("FormContent", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        public object FormContent
        {
            get { return GetValue(FormContentProperty); }
            set { SetValue(FormContentProperty, value); }
        }

        public static readonly DependencyProperty FormButtonsProperty = DependencyProperty.Register("FormButtons", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        public object FormButtons
        {
            get { return GetValue(FormButtonsProperty); }
            set { SetValue(FormButtonsProperty, value); }
        }

        /// <summary>
        /// The name passed to Register is "FormTitleProperty", not "FormTitle", so the property
        /// system knows it by that string; keep it in mind when renaming.
        /// </summary>
        public static readonly DependencyProperty FormTitleProperty = DependencyProperty.Register("FormTitleProperty", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        public object FormTitle
        {
            get { return GetValue(FormTitleProperty); }
            set { SetValue(FormTitleProperty, value); }
        }

        public static readonly DependencyProperty FormSubitleProperty = DependencyProperty.Register("FormSubitleProperty", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        public object FormSubtitle
        {
            get { return GetValue(FormSubitleProperty); }
            set { SetValue(FormSubitleProperty, value); }
        }

        /// <summary>
        /// InitializeComponent loads the markup; named elements are null until it has run.
        /// </summary>
        public FormControl()
        {
            InitializeComponent();
        }
    }
}
