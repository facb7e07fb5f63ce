/*
 * Hosts a user control whose content, buttons, title and subtitle slots are object-valued
 * dependency properties, so page markup can fill each slot or bind to it from outside. Every CLR
 * wrapper only forwards to GetValue and SetValue, so a binding or style that sets the dependency
 * property directly and code that uses the wrapper see the same value.
 */
using Windows.UI.Xaml.Controls;
using Telerik.UI.Xaml.Controls.Primitives;
using Cydaria.Cobalt.App.Views.UWP.Shared.Form;
using Windows.UI.Xaml;

namespace Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset
{
    public sealed partial class NewGeotechnicalAssetInitialDetailsFormControl : UserControl
    {
        /// <summary>
        /// Defaults to null, so a slot shows nothing until a value is supplied.
        /// </summary>
        public static readonly DependencyProperty FormContentProperty =
            DependencyProperty.Register("FormContent", typeof(object), typeof(FormControl), new PropertyMetadata(null));

        public object FormContent
        {
            get => GetValue(FormContentProperty);
            set => SetValue(FormContentProperty, value);
        }

        /// <summary>
        /// Any object can go here, for example a panel of buttons built in the page's markup.
        /// </summary>
        public static readonly DependencyProperty FormButtonsProperty =
            DependencyProperty.Register("FormButtons", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        
        public object FormButtons
        {
            get => GetValue(FormButtonsProperty);
            set => SetValue(FormButtonsProperty, value);
        }
        
        public static readonly DependencyProperty FormTitleProperty =
            DependencyProperty.Register("FormTitleProperty", typeof(object), typeof(FormControl), new PropertyMetadata(null));
        
        public object FormTitle
        {
            get => GetValue(FormTitleProperty);
            set => SetValue(FormTitleProperty, value);
        }
        
        public static readonly DependencyProperty FormSubitleProperty =
            DependencyProperty.Register("FormSubitleProperty", typeof(object), typeof(FormControl), new PropertyMetadata(null));

        public object FormSubtitle
        {
            get => GetValue(FormSubitleProperty);
            set => SetValue(FormSubitleProperty, value);
        }

        /// <summary>
        /// InitializeComponent loads the companion XAML; named elements and template bindings are
        /// not ready until it has run.
        /// </summary>
        public NewGeotechnicalAssetInitialDetailsFormControl()
        {
            this.InitializeComponent();
        }
    }
}
