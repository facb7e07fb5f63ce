/*
 * Wraps a form layout in a user control that exposes content, buttons, title and subtitle as
 * dependency properties, so a page can set or bind each slot. The values are only stored and read
 * back here, and how they are laid out is left to the control's markup.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;


namespace Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem
{
    public sealed partial class NewInventoryItemInitialDetailsFormControl : UserControl
    {
        /// <summary>
        /// These properties are registered with this control as owner type.
        /// </summary>
        public static readonly DependencyProperty FormContentProperty = DependencyProperty.Register("FormContent", typeof(object), typeof(NewInventoryItemInitialDetailsFormControl), new PropertyMetadata(null));
        /// <summary>
        /// Each registration defaults to null, so any slot a caller leaves unset holds nothing.
        /// </summary>
        public static readonly DependencyProperty FormButtonsProperty = DependencyProperty.Register("FormButtons", typeof(object), typeof(NewInventoryItemInitialDetailsFormControl), new PropertyMetadata(null));
        public static readonly DependencyProperty FormTitleProperty = DependencyProperty.Register("FormTitleProperty", typeof(object), typeof(NewInventoryItemInitialDetailsFormControl), new PropertyMetadata(null));
        public static readonly DependencyProperty FormSubitleProperty = DependencyProperty.Register("FormSubitleProperty", typeof(object), typeof(NewInventoryItemInitialDetailsFormControl), new PropertyMetadata(null));

        /// <summary>
        /// The wrappers go straight through GetValue and SetValue, so bindings and styles that
        /// target the dependency property see the same value as code using the CLR property.
        /// </summary>
        public object FormContent
        {
            get => GetValue(FormContentProperty);
            set => SetValue(FormContentProperty, value);
        }

        public object FormButtons
        {
            get => GetValue(FormButtonsProperty);
            set => SetValue(FormButtonsProperty, value);
        }

        public object FormTitle
        {
            get => GetValue(FormTitleProperty);
            set => SetValue(FormTitleProperty, value);
        }

        public object FormSubtitle
        {
            get => GetValue(FormSubitleProperty);
            set => SetValue(FormSubitleProperty, value);
        }

        public NewInventoryItemInitialDetailsFormControl()
        {
            // Loads the control's markup, which has to happen before any named element it defines
            // can be used.
            InitializeComponent();
        }
    }
}
