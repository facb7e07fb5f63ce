using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Cydaria.Cobalt.App.Views.UWP.Shared.Form;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;

namespace Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem
{
    public sealed partial class NewConditionItemInitialDetailsFormControl : UserControl
    {
        public NewConditionItemInitialDetailsFormControl()
        {
            // Builds the inner FormControl from the XAML and sets up its four bindings, so it must
            // run before any child element is used.
            this.InitializeComponent();
        }

        /// <summary>
        /// Typed as object so any element or value can be placed in the form. Defaults to null
        /// until set.
        /// </summary>
        public object FormContent
        {
            get { return GetValue(FormContentProperty); }
            set { SetValue(FormContentProperty, value); }
        }

        public object FormButtons
        {
            get { return GetValue(FormButtonsProperty); }
            set { SetValue(FormButtonsProperty, value); }
        }

        public object FormTitle
        {
            get { return GetValue(FormTitleProperty); }
            set { SetValue(FormTitleProperty, value); }
        }

        /// <summary>
        /// Reads and writes FormSubitleProperty, keeping that field's spelling; renaming one side
        /// alone breaks the link.
        /// </summary>
        public object FormSubtitle
        {
            get { return GetValue(FormSubitleProperty); }
            set { SetValue(FormSubitleProperty, value); }
        }

        // Using a DependencyProperty as the backing store for FormContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FormContentProperty =
            DependencyProperty.Register("FormContent", typeof(object), typeof(NewConditionItemInitialDetailsFormControl), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for FormButtons.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FormButtonsProperty =
            DependencyProperty.Register("FormButtons", typeof(object), typeof(NewConditionItemInitialDetailsFormControl), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for FormTitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FormTitleProperty =
            DependencyProperty.Register("FormTitleProperty", typeof(object), typeof(NewConditionItemInitialDetailsFormControl), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for FormSubitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty FormSubitleProperty =
            DependencyProperty.Register("FormSubitleProperty", typeof(object), typeof(NewConditionItemInitialDetailsFormControl), new PropertyMetadata(null));
    }
}
