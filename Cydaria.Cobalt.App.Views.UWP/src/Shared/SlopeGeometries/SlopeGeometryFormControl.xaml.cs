#pragma warning disable 1591

namespace Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries
{
    public sealed partial class SlopeGeometryFormControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// FormContentProperty property.
        /// </summary>
        public static readonly global::Windows.UI.Xaml.DependencyProperty FormContentProperty =
            global::Windows.UI.Xaml.DependencyProperty.Register(
                "FormContent", typeof(global::System.Object),
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// Registered as "FormContent"; since the type is object, text, elements or data are all
        /// accepted and left for the markup to present.
        /// </summary>
        public object FormContent
        {
            get { return GetValue(FormContentProperty); }
            set { SetValue(FormContentProperty, value); }
        }
        /// <summary>
        /// FormButtonsProperty property.
        /// </summary>
        public static readonly global::Windows.UI.Xaml.DependencyProperty FormButtonsProperty =
            global::Windows.UI.Xaml.DependencyProperty.Register(
                "FormButtons", typeof(global::System.Object),
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// Same pattern as FormContent, under the registered name "FormButtons"; setting null puts
        /// the property back to its default.
        /// </summary>
        public object FormButtons
        {
            get { return GetValue(FormButtonsProperty); }
            set { SetValue(FormButtonsProperty, value); }
        }
        /// <summary>
        /// FormTitleProperty property.
        /// </summary>
        public static readonly global::Windows.UI.Xaml.DependencyProperty FormTitleProperty =
            global::Windows.UI.Xaml.DependencyProperty.Register(
                "FormTitleProperty", typeof(global::System.Object),
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// The field is registered under "FormTitleProperty", so the property system uses that
        /// string rather than "FormTitle"; a rename must change both the string and the wrapper.
        /// </summary>
        public object FormTitle
        {
            get { return GetValue(FormTitleProperty); }
            set { SetValue(FormTitleProperty, value); }
        }
        /// <summary>
        /// FormSubitleProperty property.
        /// </summary>
        public static readonly global::Windows.UI.Xaml.DependencyProperty FormSubitleProperty =
            global::Windows.UI.Xaml.DependencyProperty.Register(
                "FormSubitleProperty", typeof(global::System.Object),
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// The wrapper is named FormSubtitle, while the field and registered string are spelled
        /// "FormSubitleProperty"; code that reaches the field directly must use that spelling.
        /// </summary>
        public object FormSubtitle
        {
            get { return GetValue(FormSubitleProperty); }
            set { SetValue(FormSubitleProperty, value); }
        }

        /// <summary>
        /// SlopeGeometryFormControl
        /// </summary>
        public SlopeGeometryFormControl()
        {
            // InitializeComponent builds the markup tree; any code added to this constructor that
            // uses named elements must come after it.
            InitializeComponent();
        }
    }
}

#pragma warning restore 1591
