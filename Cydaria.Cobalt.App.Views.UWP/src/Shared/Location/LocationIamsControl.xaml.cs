#pragma warning disable 1591

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Location
{
    public sealed partial class LocationIams : global::Windows.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// FormButtonsProperty property.
        /// </summary>
        public static readonly global::Windows.UI.Xaml.DependencyProperty FormButtonsProperty =
            global::Windows.UI.Xaml.DependencyProperty.Register(
                "FormButtons", typeof(global::System.Object),
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// Reads and writes only through FormButtonsProperty, so values set by markup, binding or
        /// code all land in the same place.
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
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// Its field was registered under the string "FormTitleProperty", which differs from this
        /// wrapper's name; rename both sides together.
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
                typeof(global::Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams),
                new global::Windows.UI.Xaml.PropertyMetadata((object)(null)));

        /// <summary>
        /// Backed by the field spelled FormSubitleProperty, registered under that same string.
        /// </summary>
        public object FormSubtitle
        {
            get { return GetValue(FormSubitleProperty); }
            set { SetValue(FormSubitleProperty, value); }
        }

        /// <summary>
        /// LocationIams
        /// </summary>
        public LocationIams()
        {
            // Loads the markup before anything in it can be used.
            InitializeComponent();
        }
    }
}

#pragma warning restore 1591
