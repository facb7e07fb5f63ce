#pragma warning disable 1591

namespace Cydaria.Cobalt.App.Views.UWP.Cydaria_Cobalt_App_Views_UWP_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {
        private global::Windows.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            XamlMember xamlMember = null;

            switch (longMemberName)
            {
                case @"Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SelectionHighlightColor", "Windows.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_0_NumberBox_SelectionHighlightColor;
                    xamlMember.Setter = set_0_NumberBox_SelectionHighlightColor;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Value":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Value", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_1_NumberBox_Value;
                    xamlMember.Setter = set_1_NumberBox_Value;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_2_NumberBox_ValidationMode;
                    xamlMember.Setter = set_2_NumberBox_ValidationMode;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "TextReadingOrder", "Windows.UI.Xaml.TextReadingOrder");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_3_NumberBox_TextReadingOrder;
                    xamlMember.Setter = set_3_NumberBox_TextReadingOrder;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Text":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_4_NumberBox_Text;
                    xamlMember.Setter = set_4_NumberBox_Text;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_5_NumberBox_SpinButtonPlacementMode;
                    xamlMember.Setter = set_5_NumberBox_SpinButtonPlacementMode;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SmallChange", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_6_NumberBox_SmallChange;
                    xamlMember.Setter = set_6_NumberBox_SmallChange;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "SelectionFlyout", "Windows.UI.Xaml.Controls.Primitives.FlyoutBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_7_NumberBox_SelectionFlyout;
                    xamlMember.Setter = set_7_NumberBox_SelectionFlyout;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_8_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    xamlMember.Setter = set_8_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "PlaceholderText", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_9_NumberBox_PlaceholderText;
                    xamlMember.Setter = set_9_NumberBox_PlaceholderText;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_10_NumberBox_NumberFormatter;
                    xamlMember.Setter = set_10_NumberBox_NumberFormatter;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Minimum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_11_NumberBox_Minimum;
                    xamlMember.Setter = set_11_NumberBox_Minimum;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Maximum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_12_NumberBox_Maximum;
                    xamlMember.Setter = set_12_NumberBox_Maximum;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "LargeChange", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_13_NumberBox_LargeChange;
                    xamlMember.Setter = set_13_NumberBox_LargeChange;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "IsWrapEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_14_NumberBox_IsWrapEnabled;
                    xamlMember.Setter = set_14_NumberBox_IsWrapEnabled;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "HeaderTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_15_NumberBox_HeaderTemplate;
                    xamlMember.Setter = set_15_NumberBox_HeaderTemplate;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Header":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_16_NumberBox_Header;
                    xamlMember.Setter = set_16_NumberBox_Header;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.Description":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "Description", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_17_NumberBox_Description;
                    xamlMember.Setter = set_17_NumberBox_Description;
                    break;
                case @"Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new XamlMember(this, "AcceptsExpression", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_18_NumberBox_AcceptsExpression;
                    xamlMember.Setter = set_18_NumberBox_AcceptsExpression;
                    break;
                case @"MvvmCross.Platforms.Uap.Views.MvxWindowsPage.WrappedFrame":
                    _ = (XamlUserType)GetXamlTypeByName(@"MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    xamlMember = new XamlMember(this, "WrappedFrame", "MvvmCross.Platforms.Uap.Views.IMvxWindowsFrame");
                    xamlMember.Getter = get_19_MvxWindowsPage_WrappedFrame;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"MvvmCross.Platforms.Uap.Views.MvxWindowsPage.ViewModel":
                    _ = (XamlUserType)GetXamlTypeByName(@"MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    xamlMember = new XamlMember(this, "ViewModel", "MvvmCross.ViewModels.IMvxViewModel");
                    xamlMember.Getter = get_20_MvxWindowsPage_ViewModel;
                    xamlMember.Setter = set_20_MvxWindowsPage_ViewModel;
                    break;
                case @"Microsoft.Xaml.Interactivity.Interaction.Behaviors":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactivity.Interaction");
                    xamlMember = new XamlMember(this, "Behaviors", "Microsoft.Xaml.Interactivity.BehaviorCollection");
                    xamlMember.SetTargetTypeName(@"Windows.UI.Xaml.DependencyObject");
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = get_21_Interaction_Behaviors;
                    xamlMember.Setter = set_21_Interaction_Behaviors;
                    break;
                case @"Microsoft.Xaml.Interactivity.Trigger.Actions":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactivity.Trigger");
                    xamlMember = new XamlMember(this, "Actions", "Microsoft.Xaml.Interactivity.ActionCollection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_22_Trigger_Actions;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Microsoft.Xaml.Interactions.Core.EventTriggerBehavior.EventName":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.EventTriggerBehavior");
                    xamlMember = new XamlMember(this, "EventName", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_23_EventTriggerBehavior_EventName;
                    xamlMember.Setter = set_23_EventTriggerBehavior_EventName;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.EventTriggerBehavior.SourceObject":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.EventTriggerBehavior");
                    xamlMember = new XamlMember(this, "SourceObject", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_24_EventTriggerBehavior_SourceObject;
                    xamlMember.Setter = set_24_EventTriggerBehavior_SourceObject;
                    break;
                case @"Microsoft.Xaml.Interactivity.Behavior.AssociatedObject":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactivity.Behavior");
                    xamlMember = new XamlMember(this, "AssociatedObject", "Windows.UI.Xaml.DependencyObject");
                    xamlMember.Getter = get_25_Behavior_AssociatedObject;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Microsoft.Xaml.Interactions.Core.InvokeCommandAction.Command":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.InvokeCommandAction");
                    xamlMember = new XamlMember(this, "Command", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_26_InvokeCommandAction_Command;
                    xamlMember.Setter = set_26_InvokeCommandAction_Command;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.InvokeCommandAction.CommandParameter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.InvokeCommandAction");
                    xamlMember = new XamlMember(this, "CommandParameter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_27_InvokeCommandAction_CommandParameter;
                    xamlMember.Setter = set_27_InvokeCommandAction_CommandParameter;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.InvokeCommandAction.InputConverter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.InvokeCommandAction");
                    xamlMember = new XamlMember(this, "InputConverter", "Windows.UI.Xaml.Data.IValueConverter");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_28_InvokeCommandAction_InputConverter;
                    xamlMember.Setter = set_28_InvokeCommandAction_InputConverter;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.InvokeCommandAction.InputConverterParameter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.InvokeCommandAction");
                    xamlMember = new XamlMember(this, "InputConverterParameter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_29_InvokeCommandAction_InputConverterParameter;
                    xamlMember.Setter = set_29_InvokeCommandAction_InputConverterParameter;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.InvokeCommandAction.InputConverterLanguage":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.InvokeCommandAction");
                    xamlMember = new XamlMember(this, "InputConverterLanguage", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_30_InvokeCommandAction_InputConverterLanguage;
                    xamlMember.Setter = set_30_InvokeCommandAction_InputConverterLanguage;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions.ConfirmationInteraction":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    xamlMember = new XamlMember(this, "ConfirmationInteraction", "MvvmCross.ViewModels.IMvxInteraction`1<Cydaria.Cobalt.App.Models.Messages.ConfirmationMessage>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_31_PageWithInteractions_ConfirmationInteraction;
                    xamlMember.Setter = set_31_PageWithInteractions_ConfirmationInteraction;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions.InformationInteraction":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    xamlMember = new XamlMember(this, "InformationInteraction", "MvvmCross.ViewModels.IMvxInteraction`1<Cydaria.Cobalt.App.Models.Messages.InformationMessage>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_32_PageWithInteractions_InformationInteraction;
                    xamlMember.Setter = set_32_PageWithInteractions_InformationInteraction;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_33_FormControl_FormButtons;
                    xamlMember.Setter = set_33_FormControl_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl.FormContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl");
                    xamlMember = new XamlMember(this, "FormContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_34_FormControl_FormContent;
                    xamlMember.Setter = set_34_FormControl_FormContent;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_35_FormControl_FormTitle;
                    xamlMember.Setter = set_35_FormControl_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormControl");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_36_FormControl_FormSubtitle;
                    xamlMember.Setter = set_36_FormControl_FormSubtitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions.ConfirmationInteraction":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions");
                    xamlMember = new XamlMember(this, "ConfirmationInteraction", "MvvmCross.ViewModels.IMvxInteraction`1<Cydaria.Cobalt.App.Models.Messages.ConfirmationMessage>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_37_ControlWithInteractions_ConfirmationInteraction;
                    xamlMember.Setter = set_37_ControlWithInteractions_ConfirmationInteraction;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions.InformationInteraction":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions");
                    xamlMember = new XamlMember(this, "InformationInteraction", "MvvmCross.ViewModels.IMvxInteraction`1<Cydaria.Cobalt.App.Models.Messages.InformationMessage>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_38_ControlWithInteractions_InformationInteraction;
                    xamlMember.Setter = set_38_ControlWithInteractions_InformationInteraction;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_39_LocationIams_FormButtons;
                    xamlMember.Setter = set_39_LocationIams_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_40_LocationIams_FormTitle;
                    xamlMember.Setter = set_40_LocationIams_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Location.LocationIams");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_41_LocationIams_FormSubtitle;
                    xamlMember.Setter = set_41_LocationIams_FormSubtitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl.FormContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_42_NewConditionItemInitialDetailsFormControl_FormContent;
                    xamlMember.Setter = set_42_NewConditionItemInitialDetailsFormControl_FormContent;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_43_NewConditionItemInitialDetailsFormControl_FormButtons;
                    xamlMember.Setter = set_43_NewConditionItemInitialDetailsFormControl_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_44_NewConditionItemInitialDetailsFormControl_FormTitle;
                    xamlMember.Setter = set_44_NewConditionItemInitialDetailsFormControl_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem.NewConditionItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_45_NewConditionItemInitialDetailsFormControl_FormSubtitle;
                    xamlMember.Setter = set_45_NewConditionItemInitialDetailsFormControl_FormSubtitle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator.IsActive":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator");
                    xamlMember = new XamlMember(this, "IsActive", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_46_RadBusyIndicator_IsActive;
                    xamlMember.Setter = set_46_RadBusyIndicator_IsActive;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator.AnimationStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator");
                    xamlMember = new XamlMember(this, "AnimationStyle", "Telerik.UI.Xaml.Controls.Primitives.AnimationStyle");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_47_RadBusyIndicator_AnimationStyle;
                    xamlMember.Setter = set_47_RadBusyIndicator_AnimationStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator.InitialDelay":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator");
                    xamlMember = new XamlMember(this, "InitialDelay", "TimeSpan");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_48_RadBusyIndicator_InitialDelay;
                    xamlMember.Setter = set_48_RadBusyIndicator_InitialDelay;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator.ContentPosition":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator");
                    xamlMember = new XamlMember(this, "ContentPosition", "Telerik.UI.Xaml.Controls.Primitives.ContentPosition");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_49_RadBusyIndicator_ContentPosition;
                    xamlMember.Setter = set_49_RadBusyIndicator_ContentPosition;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator.IndicatorAnimationStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator");
                    xamlMember = new XamlMember(this, "IndicatorAnimationStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_50_RadBusyIndicator_IndicatorAnimationStyle;
                    xamlMember.Setter = set_50_RadBusyIndicator_IndicatorAnimationStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.RadContentControl.CurrentVisualState":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new XamlMember(this, "CurrentVisualState", "String");
                    xamlMember.Getter = get_51_RadContentControl_CurrentVisualState;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.RadContentControl.IsLoaded":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new XamlMember(this, "IsLoaded", "Boolean");
                    xamlMember.Getter = get_52_RadContentControl_IsLoaded;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.RadContentControl.IsTemplateApplied":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new XamlMember(this, "IsTemplateApplied", "Boolean");
                    xamlMember.Getter = get_53_RadContentControl_IsTemplateApplied;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.RadContentControl.IsFocused":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new XamlMember(this, "IsFocused", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_54_RadContentControl_IsFocused;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.Map":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "Map", "Esri.ArcGISRuntime.Mapping.Map");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_55_MapView_Map;
                    xamlMember.Setter = set_55_MapView_Map;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Map.OperationalLayers":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Map");
                    xamlMember = new XamlMember(this, "OperationalLayers", "Esri.ArcGISRuntime.Mapping.LayerCollection");
                    xamlMember.Getter = get_56_Map_OperationalLayers;
                    xamlMember.Setter = set_56_Map_OperationalLayers;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.LoadStatus":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "LoadStatus", "Esri.ArcGISRuntime.LoadStatus");
                    xamlMember.Getter = get_57_Layer_LoadStatus;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.LoadError":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "LoadError", "System.Exception");
                    xamlMember.Getter = get_58_Layer_LoadError;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Item":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Item", "Esri.ArcGISRuntime.Portal.Item");
                    xamlMember.Getter = get_59_Layer_Item;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Attribution":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Attribution", "String");
                    xamlMember.Getter = get_60_Layer_Attribution;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Description":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Description", "String");
                    xamlMember.Getter = get_61_Layer_Description;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.MaxScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "MaxScale", "Double");
                    xamlMember.Getter = get_62_Layer_MaxScale;
                    xamlMember.Setter = set_62_Layer_MaxScale;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.MinScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "MinScale", "Double");
                    xamlMember.Getter = get_63_Layer_MinScale;
                    xamlMember.Setter = set_63_Layer_MinScale;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.SpatialReference":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "SpatialReference", "Esri.ArcGISRuntime.Geometry.SpatialReference");
                    xamlMember.Getter = get_64_Layer_SpatialReference;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Opacity":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Opacity", "Double");
                    xamlMember.Getter = get_65_Layer_Opacity;
                    xamlMember.Setter = set_65_Layer_Opacity;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Id":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Id", "String");
                    xamlMember.Getter = get_66_Layer_Id;
                    xamlMember.Setter = set_66_Layer_Id;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.FullExtent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "FullExtent", "Esri.ArcGISRuntime.Geometry.Envelope");
                    xamlMember.Getter = get_67_Layer_FullExtent;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.CanChangeVisibility":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "CanChangeVisibility", "Boolean");
                    xamlMember.Getter = get_68_Layer_CanChangeVisibility;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.IsVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "IsVisible", "Boolean");
                    xamlMember.Getter = get_69_Layer_IsVisible;
                    xamlMember.Setter = set_69_Layer_IsVisible;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.IsIdentifyEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "IsIdentifyEnabled", "Boolean");
                    xamlMember.Getter = get_70_Layer_IsIdentifyEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.Name":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "Name", "String");
                    xamlMember.Getter = get_71_Layer_Name;
                    xamlMember.Setter = set_71_Layer_Name;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.ShowInLegend":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "ShowInLegend", "Boolean");
                    xamlMember.Getter = get_72_Layer_ShowInLegend;
                    xamlMember.Setter = set_72_Layer_ShowInLegend;
                    break;
                case @"Esri.ArcGISRuntime.Mapping.Layer.SublayerContents":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Mapping.Layer");
                    xamlMember = new XamlMember(this, "SublayerContents", "System.Collections.Generic.IReadOnlyList`1<Esri.ArcGISRuntime.Mapping.ILayerContent>");
                    xamlMember.Getter = get_73_Layer_SublayerContents;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.IsAttributionTextVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "IsAttributionTextVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_74_GeoView_IsAttributionTextVisible;
                    xamlMember.Setter = set_74_GeoView_IsAttributionTextVisible;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.BackgroundGrid":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "BackgroundGrid", "Esri.ArcGISRuntime.UI.BackgroundGrid");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_75_MapView_BackgroundGrid;
                    xamlMember.Setter = set_75_MapView_BackgroundGrid;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.MapScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "MapScale", "Double");
                    xamlMember.Getter = get_76_MapView_MapScale;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.MapRotation":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "MapRotation", "Double");
                    xamlMember.Getter = get_77_MapView_MapRotation;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.UnitsPerPixel":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "UnitsPerPixel", "Double");
                    xamlMember.Getter = get_78_MapView_UnitsPerPixel;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.VisibleArea":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "VisibleArea", "Esri.ArcGISRuntime.Geometry.Polygon");
                    xamlMember.Getter = get_79_MapView_VisibleArea;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.WrapAroundMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "WrapAroundMode", "Esri.ArcGISRuntime.UI.WrapAroundMode");
                    xamlMember.Getter = get_80_MapView_WrapAroundMode;
                    xamlMember.Setter = set_80_MapView_WrapAroundMode;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.Labeling":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "Labeling", "Esri.ArcGISRuntime.UI.ViewLabelProperties");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_81_MapView_Labeling;
                    xamlMember.Setter = set_81_MapView_Labeling;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.LocationDisplay":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "LocationDisplay", "Esri.ArcGISRuntime.UI.LocationDisplay");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_82_MapView_LocationDisplay;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.Grid":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "Grid", "Esri.ArcGISRuntime.UI.Grid");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_83_MapView_Grid;
                    xamlMember.Setter = set_83_MapView_Grid;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.SketchEditor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "SketchEditor", "Esri.ArcGISRuntime.UI.SketchEditor");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_84_MapView_SketchEditor;
                    xamlMember.Setter = set_84_MapView_SketchEditor;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.MapView.InteractionOptions":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.MapView");
                    xamlMember = new XamlMember(this, "InteractionOptions", "Esri.ArcGISRuntime.UI.MapViewInteractionOptions");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_85_MapView_InteractionOptions;
                    xamlMember.Setter = set_85_MapView_InteractionOptions;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.IsCalloutVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "IsCalloutVisible", "Boolean");
                    xamlMember.Getter = get_86_GeoView_IsCalloutVisible;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.GraphicsOverlays":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "GraphicsOverlays", "Esri.ArcGISRuntime.UI.GraphicsOverlayCollection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_87_GeoView_GraphicsOverlays;
                    xamlMember.Setter = set_87_GeoView_GraphicsOverlays;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.Graphics":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "Graphics", "Esri.ArcGISRuntime.UI.GraphicCollection");
                    xamlMember.Getter = get_88_GraphicsOverlay_Graphics;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.GraphicsOverlay":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "GraphicsOverlay", "Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember.Getter = get_89_Graphic_GraphicsOverlay;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.Geometry":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "Geometry", "Esri.ArcGISRuntime.Geometry.Geometry");
                    xamlMember.Getter = get_90_Graphic_Geometry;
                    xamlMember.Setter = set_90_Graphic_Geometry;
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.Symbol":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "Symbol", "Esri.ArcGISRuntime.Symbology.Symbol");
                    xamlMember.Getter = get_91_Graphic_Symbol;
                    xamlMember.Setter = set_91_Graphic_Symbol;
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.IsVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "IsVisible", "Boolean");
                    xamlMember.Getter = get_92_Graphic_IsVisible;
                    xamlMember.Setter = set_92_Graphic_IsVisible;
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.IsSelected":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "IsSelected", "Boolean");
                    xamlMember.Getter = get_93_Graphic_IsSelected;
                    xamlMember.Setter = set_93_Graphic_IsSelected;
                    break;
                case @"Esri.ArcGISRuntime.UI.Graphic.ZIndex":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Graphic");
                    xamlMember = new XamlMember(this, "ZIndex", "Int32");
                    xamlMember.Getter = get_94_Graphic_ZIndex;
                    xamlMember.Setter = set_94_Graphic_ZIndex;
                    break;
                case @"Esri.ArcGISRuntime.Data.GeoElement.Attributes":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Data.GeoElement");
                    xamlMember = new XamlMember(this, "Attributes", "System.Collections.Generic.IDictionary`2<String, Object>");
                    xamlMember.Getter = get_95_GeoElement_Attributes;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.Id":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "Id", "String");
                    xamlMember.Getter = get_96_GraphicsOverlay_Id;
                    xamlMember.Setter = set_96_GraphicsOverlay_Id;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.Extent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "Extent", "Esri.ArcGISRuntime.Geometry.Envelope");
                    xamlMember.Getter = get_97_GraphicsOverlay_Extent;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.RenderingMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "RenderingMode", "Esri.ArcGISRuntime.UI.GraphicsRenderingMode");
                    xamlMember.Getter = get_98_GraphicsOverlay_RenderingMode;
                    xamlMember.Setter = set_98_GraphicsOverlay_RenderingMode;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.SelectionColor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "SelectionColor", "System.Drawing.Color");
                    xamlMember.Getter = get_99_GraphicsOverlay_SelectionColor;
                    xamlMember.Setter = set_99_GraphicsOverlay_SelectionColor;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.Renderer":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "Renderer", "Esri.ArcGISRuntime.Symbology.Renderer");
                    xamlMember.Getter = get_100_GraphicsOverlay_Renderer;
                    xamlMember.Setter = set_100_GraphicsOverlay_Renderer;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.IsVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "IsVisible", "Boolean");
                    xamlMember.Getter = get_101_GraphicsOverlay_IsVisible;
                    xamlMember.Setter = set_101_GraphicsOverlay_IsVisible;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.Opacity":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "Opacity", "Double");
                    xamlMember.Getter = get_102_GraphicsOverlay_Opacity;
                    xamlMember.Setter = set_102_GraphicsOverlay_Opacity;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.ScaleSymbols":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "ScaleSymbols", "Boolean");
                    xamlMember.Getter = get_103_GraphicsOverlay_ScaleSymbols;
                    xamlMember.Setter = set_103_GraphicsOverlay_ScaleSymbols;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.IsPopupEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "IsPopupEnabled", "Boolean");
                    xamlMember.Getter = get_104_GraphicsOverlay_IsPopupEnabled;
                    xamlMember.Setter = set_104_GraphicsOverlay_IsPopupEnabled;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.PopupDefinition":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "PopupDefinition", "Esri.ArcGISRuntime.Mapping.Popups.PopupDefinition");
                    xamlMember.Getter = get_105_GraphicsOverlay_PopupDefinition;
                    xamlMember.Setter = set_105_GraphicsOverlay_PopupDefinition;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.MinScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "MinScale", "Double");
                    xamlMember.Getter = get_106_GraphicsOverlay_MinScale;
                    xamlMember.Setter = set_106_GraphicsOverlay_MinScale;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.MaxScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "MaxScale", "Double");
                    xamlMember.Getter = get_107_GraphicsOverlay_MaxScale;
                    xamlMember.Setter = set_107_GraphicsOverlay_MaxScale;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.SceneProperties":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "SceneProperties", "Esri.ArcGISRuntime.Mapping.LayerSceneProperties");
                    xamlMember.Getter = get_108_GraphicsOverlay_SceneProperties;
                    xamlMember.Setter = set_108_GraphicsOverlay_SceneProperties;
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.SelectedGraphics":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "SelectedGraphics", "System.Collections.Generic.IEnumerable`1<Esri.ArcGISRuntime.UI.Graphic>");
                    xamlMember.Getter = get_109_GraphicsOverlay_SelectedGraphics;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.LabelDefinitions":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "LabelDefinitions", "System.Collections.Generic.IList`1<Esri.ArcGISRuntime.Mapping.LabelDefinition>");
                    xamlMember.Getter = get_110_GraphicsOverlay_LabelDefinitions;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.GraphicsOverlay.LabelsEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.GraphicsOverlay");
                    xamlMember = new XamlMember(this, "LabelsEnabled", "Boolean");
                    xamlMember.Getter = get_111_GraphicsOverlay_LabelsEnabled;
                    xamlMember.Setter = set_111_GraphicsOverlay_LabelsEnabled;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.AttributionText":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "AttributionText", "String");
                    xamlMember.Getter = get_112_GeoView_AttributionText;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.SpatialReference":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "SpatialReference", "Esri.ArcGISRuntime.Geometry.SpatialReference");
                    xamlMember.Getter = get_113_GeoView_SpatialReference;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.IsWrapAroundEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "IsWrapAroundEnabled", "Boolean");
                    xamlMember.Getter = get_114_GeoView_IsWrapAroundEnabled;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.IsNavigating":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "IsNavigating", "Boolean");
                    xamlMember.Getter = get_115_GeoView_IsNavigating;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.DrawStatus":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "DrawStatus", "Esri.ArcGISRuntime.UI.DrawStatus");
                    xamlMember.Getter = get_116_GeoView_DrawStatus;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.ViewInsets":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "ViewInsets", "Windows.UI.Xaml.Thickness");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_117_GeoView_ViewInsets;
                    xamlMember.Setter = set_117_GeoView_ViewInsets;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.TimeExtent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "TimeExtent", "Esri.ArcGISRuntime.TimeExtent");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_118_GeoView_TimeExtent;
                    xamlMember.Setter = set_118_GeoView_TimeExtent;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.Overlays":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "Overlays", "Esri.ArcGISRuntime.UI.Controls.OverlayItemsControl");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_119_GeoView_Overlays;
                    xamlMember.Setter = set_119_GeoView_Overlays;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.OverlayItemsControl.Items":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.OverlayItemsControl");
                    xamlMember = new XamlMember(this, "Items", "Esri.ArcGISRuntime.UI.Controls.OverlayItemsCollection");
                    xamlMember.Getter = get_120_OverlayItemsControl_Items;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.SelectionProperties":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "SelectionProperties", "Esri.ArcGISRuntime.UI.SelectionProperties");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_121_GeoView_SelectionProperties;
                    xamlMember.Setter = set_121_GeoView_SelectionProperties;
                    break;
                case @"Esri.ArcGISRuntime.UI.Controls.GeoView.ViewOverlayAnchor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.UI.Controls.GeoView");
                    xamlMember = new XamlMember(this, "ViewOverlayAnchor", "Esri.ArcGISRuntime.Geometry.MapPoint");
                    xamlMember.SetTargetTypeName(@"Windows.UI.Xaml.FrameworkElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = get_122_GeoView_ViewOverlayAnchor;
                    xamlMember.Setter = set_122_GeoView_ViewOverlayAnchor;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.BoolTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "BoolTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_123_FormInputTemplateSelector_BoolTemplate;
                    xamlMember.Setter = set_123_FormInputTemplateSelector_BoolTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.StringTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "StringTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_124_FormInputTemplateSelector_StringTemplate;
                    xamlMember.Setter = set_124_FormInputTemplateSelector_StringTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.GuidTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "GuidTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_125_FormInputTemplateSelector_GuidTemplate;
                    xamlMember.Setter = set_125_FormInputTemplateSelector_GuidTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.AreaTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "AreaTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_126_FormInputTemplateSelector_AreaTemplate;
                    xamlMember.Setter = set_126_FormInputTemplateSelector_AreaTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.OffNetworkReasonTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "OffNetworkReasonTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_127_FormInputTemplateSelector_OffNetworkReasonTemplate;
                    xamlMember.Setter = set_127_FormInputTemplateSelector_OffNetworkReasonTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.IntTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "IntTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_128_FormInputTemplateSelector_IntTemplate;
                    xamlMember.Setter = set_128_FormInputTemplateSelector_IntTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector.DateTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.Form.FormInputTemplateSelector");
                    xamlMember = new XamlMember(this, "DateTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.Getter = get_129_FormInputTemplateSelector_DateTemplate;
                    xamlMember.Setter = set_129_FormInputTemplateSelector_DateTemplate;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl.FormContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl");
                    xamlMember = new XamlMember(this, "FormContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_130_SlopeGeometryFormControl_FormContent;
                    xamlMember.Setter = set_130_SlopeGeometryFormControl_FormContent;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_131_SlopeGeometryFormControl_FormButtons;
                    xamlMember.Setter = set_131_SlopeGeometryFormControl_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_132_SlopeGeometryFormControl_FormTitle;
                    xamlMember.Setter = set_132_SlopeGeometryFormControl_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.Shared.SlopeGeometries.SlopeGeometryFormControl");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_133_SlopeGeometryFormControl_FormSubtitle;
                    xamlMember.Setter = set_133_SlopeGeometryFormControl_FormSubtitle;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior.Binding":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior");
                    xamlMember = new XamlMember(this, "Binding", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_134_DataTriggerBehavior_Binding;
                    xamlMember.Setter = set_134_DataTriggerBehavior_Binding;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior.Value":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior");
                    xamlMember = new XamlMember(this, "Value", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_135_DataTriggerBehavior_Value;
                    xamlMember.Setter = set_135_DataTriggerBehavior_Value;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior.ComparisonCondition":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.DataTriggerBehavior");
                    xamlMember = new XamlMember(this, "ComparisonCondition", "Microsoft.Xaml.Interactions.Core.ComparisonConditionType");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_136_DataTriggerBehavior_ComparisonCondition;
                    xamlMember.Setter = set_136_DataTriggerBehavior_ComparisonCondition;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.ChangePropertyAction.PropertyName":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.ChangePropertyAction");
                    xamlMember = new XamlMember(this, "PropertyName", "Windows.UI.Xaml.PropertyPath");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_137_ChangePropertyAction_PropertyName;
                    xamlMember.Setter = set_137_ChangePropertyAction_PropertyName;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.ChangePropertyAction.Value":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.ChangePropertyAction");
                    xamlMember = new XamlMember(this, "Value", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_138_ChangePropertyAction_Value;
                    xamlMember.Setter = set_138_ChangePropertyAction_Value;
                    break;
                case @"Microsoft.Xaml.Interactions.Core.ChangePropertyAction.TargetObject":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.Xaml.Interactions.Core.ChangePropertyAction");
                    xamlMember = new XamlMember(this, "TargetObject", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_139_ChangePropertyAction_TargetObject;
                    xamlMember.Setter = set_139_ChangePropertyAction_TargetObject;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl.FormContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_140_NewGeotechnicalAssetInitialDetailsFormControl_FormContent;
                    xamlMember.Setter = set_140_NewGeotechnicalAssetInitialDetailsFormControl_FormContent;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_141_NewGeotechnicalAssetInitialDetailsFormControl_FormButtons;
                    xamlMember.Setter = set_141_NewGeotechnicalAssetInitialDetailsFormControl_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_142_NewGeotechnicalAssetInitialDetailsFormControl_FormTitle;
                    xamlMember.Setter = set_142_NewGeotechnicalAssetInitialDetailsFormControl_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset.NewGeotechnicalAssetInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_143_NewGeotechnicalAssetInitialDetailsFormControl_FormSubtitle;
                    xamlMember.Setter = set_143_NewGeotechnicalAssetInitialDetailsFormControl_FormSubtitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl.FormContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_144_NewInventoryItemInitialDetailsFormControl_FormContent;
                    xamlMember.Setter = set_144_NewInventoryItemInitialDetailsFormControl_FormContent;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl.FormButtons":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormButtons", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_145_NewInventoryItemInitialDetailsFormControl_FormButtons;
                    xamlMember.Setter = set_145_NewInventoryItemInitialDetailsFormControl_FormButtons;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl.FormTitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormTitle", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_146_NewInventoryItemInitialDetailsFormControl_FormTitle;
                    xamlMember.Setter = set_146_NewInventoryItemInitialDetailsFormControl_FormTitle;
                    break;
                case @"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl.FormSubtitle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem.NewInventoryItemInitialDetailsFormControl");
                    xamlMember = new XamlMember(this, "FormSubtitle", "Object");
                    xamlMember.Getter = get_147_NewInventoryItemInitialDetailsFormControl_FormSubtitle;
                    xamlMember.Setter = set_147_NewInventoryItemInitialDetailsFormControl_FormSubtitle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.SelectionMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "SelectionMode", "Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_148_RadDataGrid_SelectionMode;
                    xamlMember.Setter = set_148_RadDataGrid_SelectionMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.UserGroupMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "UserGroupMode", "Telerik.UI.Xaml.Controls.Grid.DataGridUserGroupMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_149_RadDataGrid_UserGroupMode;
                    xamlMember.Setter = set_149_RadDataGrid_UserGroupMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.ItemsSource":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "ItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_150_RadDataGrid_ItemsSource;
                    xamlMember.Setter = set_150_RadDataGrid_ItemsSource;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.ColumnDataOperationsMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "ColumnDataOperationsMode", "Telerik.UI.Xaml.Controls.Grid.Primitives.ColumnDataOperationsMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_151_RadDataGrid_ColumnDataOperationsMode;
                    xamlMember.Setter = set_151_RadDataGrid_ColumnDataOperationsMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.Columns":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "Columns", "Telerik.UI.Xaml.Controls.Grid.DataGridColumnCollection");
                    xamlMember.Getter = get_152_RadDataGrid_Columns;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.IsCellFlyoutEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsCellFlyoutEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_153_DataGridColumn_IsCellFlyoutEnabled;
                    xamlMember.Setter = set_153_DataGridColumn_IsCellFlyoutEnabled;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CellDecorationStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CellDecorationStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_154_DataGridColumn_CellDecorationStyle;
                    xamlMember.Setter = set_154_DataGridColumn_CellDecorationStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CellDecorationStyleSelector":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CellDecorationStyleSelector", "Windows.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_155_DataGridColumn_CellDecorationStyleSelector;
                    xamlMember.Setter = set_155_DataGridColumn_CellDecorationStyleSelector;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.Name":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "Name", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_156_DataGridColumn_Name;
                    xamlMember.Setter = set_156_DataGridColumn_Name;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserEdit":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserEdit", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_157_DataGridColumn_CanUserEdit;
                    xamlMember.Setter = set_157_DataGridColumn_CanUserEdit;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserResize":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserResize", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_158_DataGridColumn_CanUserResize;
                    xamlMember.Setter = set_158_DataGridColumn_CanUserResize;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserFilter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserFilter", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_159_DataGridColumn_CanUserFilter;
                    xamlMember.Setter = set_159_DataGridColumn_CanUserFilter;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserReorder":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserReorder", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_160_DataGridColumn_CanUserReorder;
                    xamlMember.Setter = set_160_DataGridColumn_CanUserReorder;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserGroup":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserGroup", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_161_DataGridColumn_CanUserGroup;
                    xamlMember.Setter = set_161_DataGridColumn_CanUserGroup;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.CanUserSort":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "CanUserSort", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_162_DataGridColumn_CanUserSort;
                    xamlMember.Setter = set_162_DataGridColumn_CanUserSort;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.IsVisible":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_163_DataGridColumn_IsVisible;
                    xamlMember.Setter = set_163_DataGridColumn_IsVisible;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.HeaderStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "HeaderStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_164_DataGridColumn_HeaderStyle;
                    xamlMember.Setter = set_164_DataGridColumn_HeaderStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.SizeMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "SizeMode", "Telerik.UI.Xaml.Controls.Grid.DataGridColumnSizeMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_165_DataGridColumn_SizeMode;
                    xamlMember.Setter = set_165_DataGridColumn_SizeMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.Width":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "Width", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_166_DataGridColumn_Width;
                    xamlMember.Setter = set_166_DataGridColumn_Width;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.ActualWidth":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "ActualWidth", "Double");
                    xamlMember.Getter = get_167_DataGridColumn_ActualWidth;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.IsAutoGenerated":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "IsAutoGenerated", "Boolean");
                    xamlMember.Getter = get_168_DataGridColumn_IsAutoGenerated;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.Header":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_169_DataGridColumn_Header;
                    xamlMember.Setter = set_169_DataGridColumn_Header;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.SortDirection":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "SortDirection", "Telerik.UI.Xaml.Controls.Grid.SortDirection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_170_DataGridColumn_SortDirection;
                    xamlMember.Setter = set_170_DataGridColumn_SortDirection;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.DataGridColumn.DataOperationsFlyoutTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.DataGridColumn");
                    xamlMember = new XamlMember(this, "DataOperationsFlyoutTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_171_DataGridColumn_DataOperationsFlyoutTemplate;
                    xamlMember.Setter = set_171_DataGridColumn_DataOperationsFlyoutTemplate;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.AutoGenerateColumns":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "AutoGenerateColumns", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_172_RadDataGrid_AutoGenerateColumns;
                    xamlMember.Setter = set_172_RadDataGrid_AutoGenerateColumns;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.FrozenColumnCount":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "FrozenColumnCount", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_173_RadDataGrid_FrozenColumnCount;
                    xamlMember.Setter = set_173_RadDataGrid_FrozenColumnCount;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.CanUserChooseColumns":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "CanUserChooseColumns", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_174_RadDataGrid_CanUserChooseColumns;
                    xamlMember.Setter = set_174_RadDataGrid_CanUserChooseColumns;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RealizedItemsVerticalBufferScale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RealizedItemsVerticalBufferScale", "Double");
                    xamlMember.Getter = get_175_RadDataGrid_RealizedItemsVerticalBufferScale;
                    xamlMember.Setter = set_175_RadDataGrid_RealizedItemsVerticalBufferScale;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.IsBusyIndicatorEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "IsBusyIndicatorEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_176_RadDataGrid_IsBusyIndicatorEnabled;
                    xamlMember.Setter = set_176_RadDataGrid_IsBusyIndicatorEnabled;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.UserFilterMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "UserFilterMode", "Telerik.UI.Xaml.Controls.Grid.DataGridUserFilterMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_177_RadDataGrid_UserFilterMode;
                    xamlMember.Setter = set_177_RadDataGrid_UserFilterMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.UserColumnReorderMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "UserColumnReorderMode", "Telerik.UI.Xaml.Controls.Grid.DataGridUserColumnReorderMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_178_RadDataGrid_UserColumnReorderMode;
                    xamlMember.Setter = set_178_RadDataGrid_UserColumnReorderMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.ColumnResizeHandleDisplayMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "ColumnResizeHandleDisplayMode", "Telerik.UI.Xaml.Controls.Grid.DataGridColumnResizeHandleDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_179_RadDataGrid_ColumnResizeHandleDisplayMode;
                    xamlMember.Setter = set_179_RadDataGrid_ColumnResizeHandleDisplayMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.UserSortMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "UserSortMode", "Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_180_RadDataGrid_UserSortMode;
                    xamlMember.Setter = set_180_RadDataGrid_UserSortMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.IndentWidth":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "IndentWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_181_RadDataGrid_IndentWidth;
                    xamlMember.Setter = set_181_RadDataGrid_IndentWidth;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupHeaderDisplayMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupHeaderDisplayMode", "Telerik.UI.Xaml.Controls.Grid.DataGridGroupHeaderDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_182_RadDataGrid_GroupHeaderDisplayMode;
                    xamlMember.Setter = set_182_RadDataGrid_GroupHeaderDisplayMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupHeaderTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupHeaderTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_183_RadDataGrid_GroupHeaderTemplate;
                    xamlMember.Setter = set_183_RadDataGrid_GroupHeaderTemplate;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupHeaderTemplateSelector":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupHeaderTemplateSelector", "Windows.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_184_RadDataGrid_GroupHeaderTemplateSelector;
                    xamlMember.Setter = set_184_RadDataGrid_GroupHeaderTemplateSelector;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupHeaderStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupHeaderStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_185_RadDataGrid_GroupHeaderStyle;
                    xamlMember.Setter = set_185_RadDataGrid_GroupHeaderStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupHeaderStyleSelector":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupHeaderStyleSelector", "Windows.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_186_RadDataGrid_GroupHeaderStyleSelector;
                    xamlMember.Setter = set_186_RadDataGrid_GroupHeaderStyleSelector;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.Commands":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "Commands", "Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>");
                    xamlMember.Getter = get_187_RadDataGrid_Commands;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>.Owner":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>");
                    xamlMember = new XamlMember(this, "Owner", "Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember.Getter = get_188_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RowHeight":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RowHeight", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_189_RadDataGrid_RowHeight;
                    xamlMember.Setter = set_189_RadDataGrid_RowHeight;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.CommandService":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "CommandService", "Telerik.UI.Xaml.Controls.Grid.Commands.CommandService");
                    xamlMember.Getter = get_190_RadDataGrid_CommandService;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.DragBehavior":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "DragBehavior", "Telerik.UI.Xaml.Controls.Grid.DataGridDragBehavior");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_191_RadDataGrid_DragBehavior;
                    xamlMember.Setter = set_191_RadDataGrid_DragBehavior;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.ListenForNestedPropertyChange":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "ListenForNestedPropertyChange", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_192_RadDataGrid_ListenForNestedPropertyChange;
                    xamlMember.Setter = set_192_RadDataGrid_ListenForNestedPropertyChange;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupPanelPosition":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupPanelPosition", "Telerik.UI.Xaml.Controls.Grid.GroupPanelPosition");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_193_RadDataGrid_GroupPanelPosition;
                    xamlMember.Setter = set_193_RadDataGrid_GroupPanelPosition;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.CurrentItem":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "CurrentItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_194_RadDataGrid_CurrentItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.EnsureCurrentItemIntoView":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "EnsureCurrentItemIntoView", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_195_RadDataGrid_EnsureCurrentItemIntoView;
                    xamlMember.Setter = set_195_RadDataGrid_EnsureCurrentItemIntoView;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.IsSynchronizedWithCurrentItem":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "IsSynchronizedWithCurrentItem", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_196_RadDataGrid_IsSynchronizedWithCurrentItem;
                    xamlMember.Setter = set_196_RadDataGrid_IsSynchronizedWithCurrentItem;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.IncrementalLoadingMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "IncrementalLoadingMode", "Telerik.Core.Data.BatchLoadingMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_197_RadDataGrid_IncrementalLoadingMode;
                    xamlMember.Setter = set_197_RadDataGrid_IncrementalLoadingMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.SortDescriptors":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "SortDescriptors", "Telerik.Data.Core.SortDescriptorCollection");
                    xamlMember.Getter = get_198_RadDataGrid_SortDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.Data.Core.SortDescriptorBase.Comparer":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.Data.Core.SortDescriptorBase");
                    xamlMember = new XamlMember(this, "Comparer", "System.Collections.IComparer");
                    xamlMember.Getter = get_199_SortDescriptorBase_Comparer;
                    xamlMember.Setter = set_199_SortDescriptorBase_Comparer;
                    break;
                case @"Telerik.Data.Core.OrderedDescriptor.SortOrder":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.Data.Core.OrderedDescriptor");
                    xamlMember = new XamlMember(this, "SortOrder", "Telerik.Data.Core.SortOrder");
                    xamlMember.Getter = get_200_OrderedDescriptor_SortOrder;
                    xamlMember.Setter = set_200_OrderedDescriptor_SortOrder;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GroupDescriptors":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GroupDescriptors", "Telerik.Data.Core.GroupDescriptorCollection");
                    xamlMember.Getter = get_201_RadDataGrid_GroupDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.Data.Core.GroupDescriptorBase.DisplayContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.Data.Core.GroupDescriptorBase");
                    xamlMember = new XamlMember(this, "DisplayContent", "Object");
                    xamlMember.Getter = get_202_GroupDescriptorBase_DisplayContent;
                    xamlMember.Setter = set_202_GroupDescriptorBase_DisplayContent;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.FilterDescriptors":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "FilterDescriptors", "Telerik.Data.Core.FilterDescriptorCollection");
                    xamlMember.Getter = get_203_RadDataGrid_FilterDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.AggregateDescriptors":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "AggregateDescriptors", "Telerik.Data.Core.AggregateDescriptorCollection");
                    xamlMember.Getter = get_204_RadDataGrid_AggregateDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RowBackground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RowBackground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_205_RadDataGrid_RowBackground;
                    xamlMember.Setter = set_205_RadDataGrid_RowBackground;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RowBackgroundSelector":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RowBackgroundSelector", "Telerik.UI.Xaml.Controls.Primitives.ObjectSelector`1<Windows.UI.Xaml.Media.Brush>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_206_RadDataGrid_RowBackgroundSelector;
                    xamlMember.Setter = set_206_RadDataGrid_RowBackgroundSelector;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.AlternateRowBackground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "AlternateRowBackground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_207_RadDataGrid_AlternateRowBackground;
                    xamlMember.Setter = set_207_RadDataGrid_AlternateRowBackground;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.AlternationStep":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "AlternationStep", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_208_RadDataGrid_AlternationStep;
                    xamlMember.Setter = set_208_RadDataGrid_AlternationStep;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.AlternationStartIndex":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "AlternationStartIndex", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_209_RadDataGrid_AlternationStartIndex;
                    xamlMember.Setter = set_209_RadDataGrid_AlternationStartIndex;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GridLinesBrush":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GridLinesBrush", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_210_RadDataGrid_GridLinesBrush;
                    xamlMember.Setter = set_210_RadDataGrid_GridLinesBrush;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GridLinesVisibility":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GridLinesVisibility", "Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_211_RadDataGrid_GridLinesVisibility;
                    xamlMember.Setter = set_211_RadDataGrid_GridLinesVisibility;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.GridLinesThickness":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "GridLinesThickness", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_212_RadDataGrid_GridLinesThickness;
                    xamlMember.Setter = set_212_RadDataGrid_GridLinesThickness;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.UserEditMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "UserEditMode", "Telerik.UI.Xaml.Controls.Grid.DataGridUserEditMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_213_RadDataGrid_UserEditMode;
                    xamlMember.Setter = set_213_RadDataGrid_UserEditMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.ExternalEditor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "ExternalEditor", "Telerik.UI.Xaml.Controls.Grid.IGridExternalEditor");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_214_RadDataGrid_ExternalEditor;
                    xamlMember.Setter = set_214_RadDataGrid_ExternalEditor;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.HitTestService":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "HitTestService", "Telerik.UI.Xaml.Controls.Grid.HitTestService");
                    xamlMember.Getter = get_215_RadDataGrid_HitTestService;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RowDetailsDisplayMode":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RowDetailsDisplayMode", "Telerik.UI.Xaml.Controls.Grid.DataGridRowDetailsMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_216_RadDataGrid_RowDetailsDisplayMode;
                    xamlMember.Setter = set_216_RadDataGrid_RowDetailsDisplayMode;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.RowDetailsTemplate":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "RowDetailsTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_217_RadDataGrid_RowDetailsTemplate;
                    xamlMember.Setter = set_217_RadDataGrid_RowDetailsTemplate;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.SelectionUnit":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "SelectionUnit", "Telerik.UI.Xaml.Controls.Grid.DataGridSelectionUnit");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_218_RadDataGrid_SelectionUnit;
                    xamlMember.Setter = set_218_RadDataGrid_SelectionUnit;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.SelectedItem":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_219_RadDataGrid_SelectedItem;
                    xamlMember.Setter = set_219_RadDataGrid_SelectedItem;
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.SelectedItems":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "SelectedItems", "System.Collections.ObjectModel.ObservableCollection`1<Object>");
                    xamlMember.Getter = get_220_RadDataGrid_SelectedItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Grid.RadDataGrid.HideFlyoutOnBackButtonPressed":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Grid.RadDataGrid");
                    xamlMember = new XamlMember(this, "HideFlyoutOnBackButtonPressed", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_221_RadDataGrid_HideFlyoutOnBackButtonPressed;
                    xamlMember.Setter = set_221_RadDataGrid_HideFlyoutOnBackButtonPressed;
                    break;
                case @"Telerik.UI.Xaml.Controls.RadControl.CurrentVisualState":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.RadControl");
                    xamlMember = new XamlMember(this, "CurrentVisualState", "String");
                    xamlMember.Getter = get_222_RadControl_CurrentVisualState;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.Opacity":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "Opacity", "Double");
                    xamlMember.Getter = get_223_PictureFillSymbol_Opacity;
                    xamlMember.Setter = set_223_PictureFillSymbol_Opacity;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.Width":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "Width", "Double");
                    xamlMember.Getter = get_224_PictureFillSymbol_Width;
                    xamlMember.Setter = set_224_PictureFillSymbol_Width;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.Height":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "Height", "Double");
                    xamlMember.Getter = get_225_PictureFillSymbol_Height;
                    xamlMember.Setter = set_225_PictureFillSymbol_Height;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.Angle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "Angle", "Double");
                    xamlMember.Getter = get_226_PictureFillSymbol_Angle;
                    xamlMember.Setter = set_226_PictureFillSymbol_Angle;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.OffsetX":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "OffsetX", "Double");
                    xamlMember.Getter = get_227_PictureFillSymbol_OffsetX;
                    xamlMember.Setter = set_227_PictureFillSymbol_OffsetX;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.OffsetY":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "OffsetY", "Double");
                    xamlMember.Getter = get_228_PictureFillSymbol_OffsetY;
                    xamlMember.Setter = set_228_PictureFillSymbol_OffsetY;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.ScaleX":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "ScaleX", "Double");
                    xamlMember.Getter = get_229_PictureFillSymbol_ScaleX;
                    xamlMember.Setter = set_229_PictureFillSymbol_ScaleX;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.ScaleY":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "ScaleY", "Double");
                    xamlMember.Getter = get_230_PictureFillSymbol_ScaleY;
                    xamlMember.Setter = set_230_PictureFillSymbol_ScaleY;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureFillSymbol.Uri":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureFillSymbol");
                    xamlMember = new XamlMember(this, "Uri", "System.Uri");
                    xamlMember.Getter = get_231_PictureFillSymbol_Uri;
                    xamlMember.Setter = set_231_PictureFillSymbol_Uri;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.FillSymbol.Color":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.FillSymbol");
                    xamlMember = new XamlMember(this, "Color", "System.Drawing.Color");
                    xamlMember.Getter = get_232_FillSymbol_Color;
                    xamlMember.Setter = set_232_FillSymbol_Color;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.FillSymbol.Outline":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.FillSymbol");
                    xamlMember = new XamlMember(this, "Outline", "Esri.ArcGISRuntime.Symbology.LineSymbol");
                    xamlMember.Getter = get_233_FillSymbol_Outline;
                    xamlMember.Setter = set_233_FillSymbol_Outline;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol.Opacity":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol");
                    xamlMember = new XamlMember(this, "Opacity", "Double");
                    xamlMember.Getter = get_234_PictureMarkerSymbol_Opacity;
                    xamlMember.Setter = set_234_PictureMarkerSymbol_Opacity;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol.Width":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol");
                    xamlMember = new XamlMember(this, "Width", "Double");
                    xamlMember.Getter = get_235_PictureMarkerSymbol_Width;
                    xamlMember.Setter = set_235_PictureMarkerSymbol_Width;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol.Height":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol");
                    xamlMember = new XamlMember(this, "Height", "Double");
                    xamlMember.Getter = get_236_PictureMarkerSymbol_Height;
                    xamlMember.Setter = set_236_PictureMarkerSymbol_Height;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol.Uri":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol");
                    xamlMember = new XamlMember(this, "Uri", "System.Uri");
                    xamlMember.Getter = get_237_PictureMarkerSymbol_Uri;
                    xamlMember.Setter = set_237_PictureMarkerSymbol_Uri;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.Angle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "Angle", "Double");
                    xamlMember.Getter = get_238_MarkerSymbol_Angle;
                    xamlMember.Setter = set_238_MarkerSymbol_Angle;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.AngleAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "AngleAlignment", "Esri.ArcGISRuntime.Symbology.SymbolAngleAlignment");
                    xamlMember.Getter = get_239_MarkerSymbol_AngleAlignment;
                    xamlMember.Setter = set_239_MarkerSymbol_AngleAlignment;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.LeaderOffsetX":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "LeaderOffsetX", "Double");
                    xamlMember.Getter = get_240_MarkerSymbol_LeaderOffsetX;
                    xamlMember.Setter = set_240_MarkerSymbol_LeaderOffsetX;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.LeaderOffsetY":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "LeaderOffsetY", "Double");
                    xamlMember.Getter = get_241_MarkerSymbol_LeaderOffsetY;
                    xamlMember.Setter = set_241_MarkerSymbol_LeaderOffsetY;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.OffsetX":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "OffsetX", "Double");
                    xamlMember.Getter = get_242_MarkerSymbol_OffsetX;
                    xamlMember.Setter = set_242_MarkerSymbol_OffsetX;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.OffsetY":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "OffsetY", "Double");
                    xamlMember.Getter = get_243_MarkerSymbol_OffsetY;
                    xamlMember.Setter = set_243_MarkerSymbol_OffsetY;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.MarkerSymbol.RotationType":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    xamlMember = new XamlMember(this, "RotationType", "Esri.ArcGISRuntime.Symbology.RotationType");
                    xamlMember.Getter = get_244_MarkerSymbol_RotationType;
                    xamlMember.Setter = set_244_MarkerSymbol_RotationType;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleFillSymbol.Style":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleFillSymbol");
                    xamlMember = new XamlMember(this, "Style", "Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle");
                    xamlMember.Getter = get_245_SimpleFillSymbol_Style;
                    xamlMember.Setter = set_245_SimpleFillSymbol_Style;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol.Style":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol");
                    xamlMember = new XamlMember(this, "Style", "Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle");
                    xamlMember.Getter = get_246_SimpleLineSymbol_Style;
                    xamlMember.Setter = set_246_SimpleLineSymbol_Style;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol.MarkerPlacement":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol");
                    xamlMember = new XamlMember(this, "MarkerPlacement", "Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerPlacement");
                    xamlMember.Getter = get_247_SimpleLineSymbol_MarkerPlacement;
                    xamlMember.Setter = set_247_SimpleLineSymbol_MarkerPlacement;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol.MarkerStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleLineSymbol");
                    xamlMember = new XamlMember(this, "MarkerStyle", "Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerStyle");
                    xamlMember.Getter = get_248_SimpleLineSymbol_MarkerStyle;
                    xamlMember.Setter = set_248_SimpleLineSymbol_MarkerStyle;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.LineSymbol.Color":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.LineSymbol");
                    xamlMember = new XamlMember(this, "Color", "System.Drawing.Color");
                    xamlMember.Getter = get_249_LineSymbol_Color;
                    xamlMember.Setter = set_249_LineSymbol_Color;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.LineSymbol.Width":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.LineSymbol");
                    xamlMember = new XamlMember(this, "Width", "Double");
                    xamlMember.Getter = get_250_LineSymbol_Width;
                    xamlMember.Setter = set_250_LineSymbol_Width;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.LineSymbol.AntiAlias":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.LineSymbol");
                    xamlMember = new XamlMember(this, "AntiAlias", "Boolean");
                    xamlMember.Getter = get_251_LineSymbol_AntiAlias;
                    xamlMember.Setter = set_251_LineSymbol_AntiAlias;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol.Outline":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol");
                    xamlMember = new XamlMember(this, "Outline", "Esri.ArcGISRuntime.Symbology.SimpleLineSymbol");
                    xamlMember.Getter = get_252_SimpleMarkerSymbol_Outline;
                    xamlMember.Setter = set_252_SimpleMarkerSymbol_Outline;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol.Color":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol");
                    xamlMember = new XamlMember(this, "Color", "System.Drawing.Color");
                    xamlMember.Getter = get_253_SimpleMarkerSymbol_Color;
                    xamlMember.Setter = set_253_SimpleMarkerSymbol_Color;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol.Size":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol");
                    xamlMember = new XamlMember(this, "Size", "Double");
                    xamlMember.Getter = get_254_SimpleMarkerSymbol_Size;
                    xamlMember.Setter = set_254_SimpleMarkerSymbol_Size;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol.Style":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol");
                    xamlMember = new XamlMember(this, "Style", "Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle");
                    xamlMember.Getter = get_255_SimpleMarkerSymbol_Style;
                    xamlMember.Setter = set_255_SimpleMarkerSymbol_Style;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.Color":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "Color", "System.Drawing.Color");
                    xamlMember.Getter = get_256_TextSymbol_Color;
                    xamlMember.Setter = set_256_TextSymbol_Color;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.FontDecoration":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "FontDecoration", "Esri.ArcGISRuntime.Symbology.FontDecoration");
                    xamlMember.Getter = get_257_TextSymbol_FontDecoration;
                    xamlMember.Setter = set_257_TextSymbol_FontDecoration;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.FontFamily":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "FontFamily", "String");
                    xamlMember.Getter = get_258_TextSymbol_FontFamily;
                    xamlMember.Setter = set_258_TextSymbol_FontFamily;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.FontStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "FontStyle", "Esri.ArcGISRuntime.Symbology.FontStyle");
                    xamlMember.Getter = get_259_TextSymbol_FontStyle;
                    xamlMember.Setter = set_259_TextSymbol_FontStyle;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.FontWeight":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "FontWeight", "Esri.ArcGISRuntime.Symbology.FontWeight");
                    xamlMember.Getter = get_260_TextSymbol_FontWeight;
                    xamlMember.Setter = set_260_TextSymbol_FontWeight;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.HorizontalAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "HorizontalAlignment", "Esri.ArcGISRuntime.Symbology.HorizontalAlignment");
                    xamlMember.Getter = get_261_TextSymbol_HorizontalAlignment;
                    xamlMember.Setter = set_261_TextSymbol_HorizontalAlignment;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.Size":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "Size", "Double");
                    xamlMember.Getter = get_262_TextSymbol_Size;
                    xamlMember.Setter = set_262_TextSymbol_Size;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.Text":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "Text", "String");
                    xamlMember.Getter = get_263_TextSymbol_Text;
                    xamlMember.Setter = set_263_TextSymbol_Text;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.VerticalAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "VerticalAlignment", "Esri.ArcGISRuntime.Symbology.VerticalAlignment");
                    xamlMember.Getter = get_264_TextSymbol_VerticalAlignment;
                    xamlMember.Setter = set_264_TextSymbol_VerticalAlignment;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.HaloColor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "HaloColor", "System.Drawing.Color");
                    xamlMember.Getter = get_265_TextSymbol_HaloColor;
                    xamlMember.Setter = set_265_TextSymbol_HaloColor;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.HaloWidth":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "HaloWidth", "Double");
                    xamlMember.Getter = get_266_TextSymbol_HaloWidth;
                    xamlMember.Setter = set_266_TextSymbol_HaloWidth;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.OutlineColor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "OutlineColor", "System.Drawing.Color");
                    xamlMember.Getter = get_267_TextSymbol_OutlineColor;
                    xamlMember.Setter = set_267_TextSymbol_OutlineColor;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.OutlineWidth":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "OutlineWidth", "Double");
                    xamlMember.Getter = get_268_TextSymbol_OutlineWidth;
                    xamlMember.Setter = set_268_TextSymbol_OutlineWidth;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.BackgroundColor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "BackgroundColor", "System.Drawing.Color");
                    xamlMember.Getter = get_269_TextSymbol_BackgroundColor;
                    xamlMember.Setter = set_269_TextSymbol_BackgroundColor;
                    break;
                case @"Esri.ArcGISRuntime.Symbology.TextSymbol.KerningEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Esri.ArcGISRuntime.Symbology.TextSymbol");
                    xamlMember = new XamlMember(this, "KerningEnabled", "Boolean");
                    xamlMember.Getter = get_270_TextSymbol_KerningEnabled;
                    xamlMember.Setter = set_270_TextSymbol_KerningEnabled;
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_271_TreeViewNode_IsExpanded;
                    xamlMember.Setter = set_271_TreeViewNode_IsExpanded;
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    xamlMember.Getter = get_272_TreeViewNode_HasUnrealizedChildren;
                    xamlMember.Setter = set_272_TreeViewNode_HasUnrealizedChildren;
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_273_TreeViewNode_Content;
                    xamlMember.Setter = set_273_TreeViewNode_Content;
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    xamlMember.Getter = get_274_TreeViewNode_Children;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Depth", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_275_TreeViewNode_Depth;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "HasChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_276_TreeViewNode_HasChildren;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember.Getter = get_277_TreeViewNode_Parent;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.Foreground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "Foreground", "Telerik.UI.Drawing.D2DBrush");
                    xamlMember.Getter = get_278_D2DTextStyle_Foreground;
                    xamlMember.Setter = set_278_D2DTextStyle_Foreground;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.FontWeight":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "FontWeight", "Telerik.UI.Drawing.FontWeightName");
                    xamlMember.Getter = get_279_D2DTextStyle_FontWeight;
                    xamlMember.Setter = set_279_D2DTextStyle_FontWeight;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.FontSize":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "FontSize", "Double");
                    xamlMember.Getter = get_280_D2DTextStyle_FontSize;
                    xamlMember.Setter = set_280_D2DTextStyle_FontSize;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.FontLocale":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "FontLocale", "String");
                    xamlMember.Getter = get_281_D2DTextStyle_FontLocale;
                    xamlMember.Setter = set_281_D2DTextStyle_FontLocale;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.FontName":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "FontName", "String");
                    xamlMember.Getter = get_282_D2DTextStyle_FontName;
                    xamlMember.Setter = set_282_D2DTextStyle_FontName;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.TextAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "TextAlignment", "Windows.UI.Xaml.TextAlignment");
                    xamlMember.Getter = get_283_D2DTextStyle_TextAlignment;
                    xamlMember.Setter = set_283_D2DTextStyle_TextAlignment;
                    break;
                case @"Telerik.UI.Drawing.D2DTextStyle.FontStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DTextStyle");
                    xamlMember = new XamlMember(this, "FontStyle", "Windows.UI.Text.FontStyle");
                    xamlMember.Getter = get_284_D2DTextStyle_FontStyle;
                    xamlMember.Setter = set_284_D2DTextStyle_FontStyle;
                    break;
                case @"Telerik.UI.Drawing.D2DShapeStyle.StrokeThickness":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DShapeStyle");
                    xamlMember = new XamlMember(this, "StrokeThickness", "Double");
                    xamlMember.Getter = get_285_D2DShapeStyle_StrokeThickness;
                    xamlMember.Setter = set_285_D2DShapeStyle_StrokeThickness;
                    break;
                case @"Telerik.UI.Drawing.D2DShapeStyle.Stroke":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DShapeStyle");
                    xamlMember = new XamlMember(this, "Stroke", "Telerik.UI.Drawing.D2DBrush");
                    xamlMember.Getter = get_286_D2DShapeStyle_Stroke;
                    xamlMember.Setter = set_286_D2DShapeStyle_Stroke;
                    break;
                case @"Telerik.UI.Drawing.D2DShapeStyle.Foreground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DShapeStyle");
                    xamlMember = new XamlMember(this, "Foreground", "Telerik.UI.Drawing.D2DBrush");
                    xamlMember.Getter = get_287_D2DShapeStyle_Foreground;
                    xamlMember.Setter = set_287_D2DShapeStyle_Foreground;
                    break;
                case @"Telerik.UI.Drawing.D2DShapeStyle.Fill":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DShapeStyle");
                    xamlMember = new XamlMember(this, "Fill", "Telerik.UI.Drawing.D2DBrush");
                    xamlMember.Getter = get_288_D2DShapeStyle_Fill;
                    xamlMember.Setter = set_288_D2DShapeStyle_Fill;
                    break;
                case @"Telerik.UI.Drawing.D2DSolidColorBrush.Color":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Drawing.D2DSolidColorBrush");
                    xamlMember = new XamlMember(this, "Color", "Windows.UI.Color");
                    xamlMember.Getter = get_289_D2DSolidColorBrush_Color;
                    xamlMember.Setter = set_289_D2DSolidColorBrush_Color;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Format":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "Format", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_290_ChartAnnotationLabelDefinition_Format;
                    xamlMember.Setter = set_290_ChartAnnotationLabelDefinition_Format;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Template":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "Template", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_291_ChartAnnotationLabelDefinition_Template;
                    xamlMember.Setter = set_291_ChartAnnotationLabelDefinition_Template;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.DefaultVisualStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "DefaultVisualStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_292_ChartAnnotationLabelDefinition_DefaultVisualStyle;
                    xamlMember.Setter = set_292_ChartAnnotationLabelDefinition_DefaultVisualStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Location":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "Location", "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_293_ChartAnnotationLabelDefinition_Location;
                    xamlMember.Setter = set_293_ChartAnnotationLabelDefinition_Location;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.HorizontalAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "HorizontalAlignment", "Windows.UI.Xaml.HorizontalAlignment");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_294_ChartAnnotationLabelDefinition_HorizontalAlignment;
                    xamlMember.Setter = set_294_ChartAnnotationLabelDefinition_HorizontalAlignment;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.VerticalAlignment":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "VerticalAlignment", "Windows.UI.Xaml.VerticalAlignment");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_295_ChartAnnotationLabelDefinition_VerticalAlignment;
                    xamlMember.Setter = set_295_ChartAnnotationLabelDefinition_VerticalAlignment;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.HorizontalOffset":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "HorizontalOffset", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_296_ChartAnnotationLabelDefinition_HorizontalOffset;
                    xamlMember.Setter = set_296_ChartAnnotationLabelDefinition_HorizontalOffset;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.VerticalOffset":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new XamlMember(this, "VerticalOffset", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_297_ChartAnnotationLabelDefinition_VerticalOffset;
                    xamlMember.Setter = set_297_ChartAnnotationLabelDefinition_VerticalOffset;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartPalette.Name":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new XamlMember(this, "Name", "String");
                    xamlMember.Getter = get_298_ChartPalette_Name;
                    xamlMember.Setter = set_298_ChartPalette_Name;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartPalette.FillEntries":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new XamlMember(this, "FillEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_299_ChartPalette_FillEntries;
                    xamlMember.Setter = set_299_ChartPalette_FillEntries;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection.Brushes":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember = new XamlMember(this, "Brushes", "System.Collections.Generic.List`1<Windows.UI.Xaml.Media.Brush>");
                    xamlMember.Getter = get_300_PaletteEntryCollection_Brushes;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartPalette.SpecialFillEntries":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new XamlMember(this, "SpecialFillEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_301_ChartPalette_SpecialFillEntries;
                    xamlMember.Setter = set_301_ChartPalette_SpecialFillEntries;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartPalette.StrokeEntries":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new XamlMember(this, "StrokeEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_302_ChartPalette_StrokeEntries;
                    xamlMember.Setter = set_302_ChartPalette_StrokeEntries;
                    break;
                case @"Telerik.UI.Xaml.Controls.Chart.ChartPalette.SpecialStrokeEntries":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new XamlMember(this, "SpecialStrokeEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_303_ChartPalette_SpecialStrokeEntries;
                    xamlMember.Setter = set_303_ChartPalette_SpecialStrokeEntries;
                    break;
                case @"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.Orientation":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new XamlMember(this, "Orientation", "Windows.UI.Xaml.Controls.Orientation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_304_HexLayoutDefinitionBase_Orientation;
                    xamlMember.Setter = set_304_HexLayoutDefinitionBase_Orientation;
                    break;
                case @"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ItemLength":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new XamlMember(this, "ItemLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_305_HexLayoutDefinitionBase_ItemLength;
                    xamlMember.Setter = set_305_HexLayoutDefinitionBase_ItemLength;
                    break;
                case @"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ItemsSpacing":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new XamlMember(this, "ItemsSpacing", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_306_HexLayoutDefinitionBase_ItemsSpacing;
                    xamlMember.Setter = set_306_HexLayoutDefinitionBase_ItemsSpacing;
                    break;
                case @"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ViewPortExtension":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new XamlMember(this, "ViewPortExtension", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_307_HexLayoutDefinitionBase_ViewPortExtension;
                    xamlMember.Setter = set_307_HexLayoutDefinitionBase_ViewPortExtension;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontFamily":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new XamlMember(this, "FontFamily", "Windows.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_308_HighlightStyle_FontFamily;
                    xamlMember.Setter = set_308_HighlightStyle_FontFamily;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontWeight":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new XamlMember(this, "FontWeight", "Telerik.UI.Xaml.Controls.Input.FontWeightName");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_309_HighlightStyle_FontWeight;
                    xamlMember.Setter = set_309_HighlightStyle_FontWeight;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new XamlMember(this, "FontStyle", "Windows.UI.Text.FontStyle");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_310_HighlightStyle_FontStyle;
                    xamlMember.Setter = set_310_HighlightStyle_FontStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.HighlightStyle.Foreground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new XamlMember(this, "Foreground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_311_HighlightStyle_Foreground;
                    xamlMember.Setter = set_311_HighlightStyle_Foreground;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontSize":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new XamlMember(this, "FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_312_HighlightStyle_FontSize;
                    xamlMember.Setter = set_312_HighlightStyle_FontSize;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.CalendarCellStyle.ContentStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.CalendarCellStyle");
                    xamlMember = new XamlMember(this, "ContentStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_313_CalendarCellStyle_ContentStyle;
                    xamlMember.Setter = set_313_CalendarCellStyle_ContentStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.CalendarCellStyle.DecorationStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.CalendarCellStyle");
                    xamlMember = new XamlMember(this, "DecorationStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_314_CalendarCellStyle_DecorationStyle;
                    xamlMember.Setter = set_314_CalendarCellStyle_DecorationStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.VerticalLineStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new XamlMember(this, "VerticalLineStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_315_CalendarTimeRulerItemStyleSelector_VerticalLineStyle;
                    xamlMember.Setter = set_315_CalendarTimeRulerItemStyleSelector_VerticalLineStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.HorizontalLineStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new XamlMember(this, "HorizontalLineStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_316_CalendarTimeRulerItemStyleSelector_HorizontalLineStyle;
                    xamlMember.Setter = set_316_CalendarTimeRulerItemStyleSelector_HorizontalLineStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.TimeLabelStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new XamlMember(this, "TimeLabelStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_317_CalendarTimeRulerItemStyleSelector_TimeLabelStyle;
                    xamlMember.Setter = set_317_CalendarTimeRulerItemStyleSelector_TimeLabelStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector.DefaultStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector");
                    xamlMember = new XamlMember(this, "DefaultStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_318_SpecialSlotStyleSelector_DefaultStyle;
                    xamlMember.Setter = set_318_SpecialSlotStyleSelector_DefaultStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector.ReadOnlyStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector");
                    xamlMember = new XamlMember(this, "ReadOnlyStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_319_SpecialSlotStyleSelector_ReadOnlyStyle;
                    xamlMember.Setter = set_319_SpecialSlotStyleSelector_ReadOnlyStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Items":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "Items", "System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>");
                    xamlMember.Getter = get_320_RadRadialMenu_Items;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ChildItems":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "ChildItems", "System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>");
                    xamlMember.Getter = get_321_RadialMenuItem_ChildItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ToolTipContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "ToolTipContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_322_RadialMenuItem_ToolTipContent;
                    xamlMember.Setter = set_322_RadialMenuItem_ToolTipContent;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.CommandParameter":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "CommandParameter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_323_RadialMenuItem_CommandParameter;
                    xamlMember.Setter = set_323_RadialMenuItem_CommandParameter;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IsEnabled":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "IsEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_324_RadialMenuItem_IsEnabled;
                    xamlMember.Setter = set_324_RadialMenuItem_IsEnabled;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Command":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "Command", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_325_RadialMenuItem_Command;
                    xamlMember.Setter = set_325_RadialMenuItem_Command;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ParentItem":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "ParentItem", "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember.Getter = get_326_RadialMenuItem_ParentItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IsSelected":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "IsSelected", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_327_RadialMenuItem_IsSelected;
                    xamlMember.Setter = set_327_RadialMenuItem_IsSelected;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.GroupName":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "GroupName", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_328_RadialMenuItem_GroupName;
                    xamlMember.Setter = set_328_RadialMenuItem_GroupName;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Selectable":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "Selectable", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_329_RadialMenuItem_Selectable;
                    xamlMember.Setter = set_329_RadialMenuItem_Selectable;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Deselectable":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "Deselectable", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_330_RadialMenuItem_Deselectable;
                    xamlMember.Setter = set_330_RadialMenuItem_Deselectable;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Header":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_331_RadialMenuItem_Header;
                    xamlMember.Setter = set_331_RadialMenuItem_Header;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IconContent":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "IconContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_332_RadialMenuItem_IconContent;
                    xamlMember.Setter = set_332_RadialMenuItem_IconContent;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ContentSectorBackground":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new XamlMember(this, "ContentSectorBackground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_333_RadialMenuItem_ContentSectorBackground;
                    xamlMember.Setter = set_333_RadialMenuItem_ContentSectorBackground;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.ShowToolTip":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "ShowToolTip", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_334_RadRadialMenu_ShowToolTip;
                    xamlMember.Setter = set_334_RadRadialMenu_ShowToolTip;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.IsOpen":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "IsOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_335_RadRadialMenu_IsOpen;
                    xamlMember.Setter = set_335_RadRadialMenu_IsOpen;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.StartAngle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "StartAngle", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_336_RadRadialMenu_StartAngle;
                    xamlMember.Setter = set_336_RadRadialMenu_StartAngle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.InnerNavigationRadiusFactor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "InnerNavigationRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_337_RadRadialMenu_InnerNavigationRadiusFactor;
                    xamlMember.Setter = set_337_RadRadialMenu_InnerNavigationRadiusFactor;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.InnerRadiusFactor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "InnerRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_338_RadRadialMenu_InnerRadiusFactor;
                    xamlMember.Setter = set_338_RadRadialMenu_InnerRadiusFactor;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.OuterRadiusFactor":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "OuterRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_339_RadRadialMenu_OuterRadiusFactor;
                    xamlMember.Setter = set_339_RadRadialMenu_OuterRadiusFactor;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.ContentMenuBackgroundStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "ContentMenuBackgroundStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_340_RadRadialMenu_ContentMenuBackgroundStyle;
                    xamlMember.Setter = set_340_RadRadialMenu_ContentMenuBackgroundStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.NavigationMenuBackgroundStyle":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "NavigationMenuBackgroundStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_341_RadRadialMenu_NavigationMenuBackgroundStyle;
                    xamlMember.Setter = set_341_RadRadialMenu_NavigationMenuBackgroundStyle;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.CommandService":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "CommandService", "Telerik.UI.Xaml.Controls.Primitives.Menu.CommandService");
                    xamlMember.Getter = get_342_RadRadialMenu_CommandService;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Commands":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "Commands", "Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>");
                    xamlMember.Getter = get_343_RadRadialMenu_Commands;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>.Owner":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>");
                    xamlMember = new XamlMember(this, "Owner", "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember.Getter = get_344_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.TargetElement":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new XamlMember(this, "TargetElement", "Windows.UI.Xaml.FrameworkElement");
                    xamlMember.Getter = get_345_RadRadialMenu_TargetElement;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior.AttachTriggers":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior");
                    xamlMember = new XamlMember(this, "AttachTriggers", "Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_346_RadialMenuTriggerBehavior_AttachTriggers;
                    xamlMember.Setter = set_346_RadialMenuTriggerBehavior_AttachTriggers;
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>.Owner":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>");
                    xamlMember = new XamlMember(this, "Owner", "Windows.UI.Xaml.FrameworkElement");
                    xamlMember.Getter = get_347_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case @"Telerik.UI.Xaml.Controls.Primitives.BusyIndicator.BusyIndicatorAnimationAdapter.Animation":
                    _ = (XamlUserType)GetXamlTypeByName(@"Telerik.UI.Xaml.Controls.Primitives.BusyIndicator.BusyIndicatorAnimationAdapter");
                    xamlMember = new XamlMember(this, "Animation", "Windows.UI.Xaml.Media.Animation.Storyboard");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_348_BusyIndicatorAnimationAdapter_Animation;
                    xamlMember.Setter = set_348_BusyIndicatorAnimationAdapter_Animation;
                    break;
            }
            return xamlMember;
        }
    }
}

#pragma warning restore 1591
