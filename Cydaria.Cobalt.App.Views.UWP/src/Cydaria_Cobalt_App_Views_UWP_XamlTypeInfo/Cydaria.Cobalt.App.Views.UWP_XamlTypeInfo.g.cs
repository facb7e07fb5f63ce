#pragma warning disable 1591

namespace Cydaria.Cobalt.App.Views.UWP.Cydaria_Cobalt_App_Views_UWP_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private Windows.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::Windows.UI.Xaml.Markup.IXamlType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type userType = _typeTable[typeIndex];

            switch (typeIndex)
            {

            case 0:// Cydaria.Cobalt.App.Views.UWP.App
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxApplication`2<Cydaria.Cobalt.App.Views.UWP.AppSetup, Cydaria.Cobalt.App.ViewModels.CoreApp>");
                    XamlUserType businessType20 = new XamlUserType(this, typeName, userType, baseType);
                    businessType20.SetIsLocalType();
                    xamlType = businessType20;
                }
                break;
            case 1:// MvvmCross.Platforms.Uap.Views.MvxApplication<Cydaria.Cobalt.App.Views.UWP.AppSetup, Cydaria.Cobalt.App.ViewModels.CoreApp>
                xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxApplication"));
                ((XamlUserType)xamlType).Activator = Activate_1_MvxApplication;
                break;
            case 2:// MvvmCross.Platforms.Uap.Views.MvxApplication
                xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.Application"));
                break;
            case 3:// Windows.UI.Xaml.Markup.IXamlMetadataProvider
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 4:// Microsoft.UI.Xaml.Controls.XamlControlsResources
                xamlType = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.ResourceDictionary"));
                ((XamlUserType)xamlType).Activator = Activate_4_XamlControlsResources;
                ((XamlUserType)xamlType).DictionaryAdd = MapAdd_4_XamlControlsResources;
                break;
            case 5:// Windows.UI.Xaml.IResourceDictionary
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 6:// Windows.UI.Xaml.Controls.IPrimitiveControl
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 7:// Microsoft.UI.Xaml.Controls.NumberBox
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.Control");
                    XamlUserType businessType26 = new XamlUserType(this, typeName, userType, baseType);
                    businessType26.Activator = Activate_7_NumberBox;
                    businessType26.AddMemberName("SelectionHighlightColor");
                    businessType26.AddMemberName("Value");
                    businessType26.AddMemberName("ValidationMode");
                    businessType26.AddMemberName("TextReadingOrder");
                    businessType26.AddMemberName("Text");
                    businessType26.AddMemberName("SpinButtonPlacementMode");
                    businessType26.AddMemberName("SmallChange");
                    businessType26.AddMemberName("SelectionFlyout");
                    businessType26.AddMemberName("PreventKeyboardDisplayOnProgrammaticFocus");
                    businessType26.AddMemberName("PlaceholderText");
                    businessType26.AddMemberName("NumberFormatter");
                    businessType26.AddMemberName("Minimum");
                    businessType26.AddMemberName("Maximum");
                    businessType26.AddMemberName("LargeChange");
                    businessType26.AddMemberName("IsWrapEnabled");
                    businessType26.AddMemberName("HeaderTemplate");
                    businessType26.AddMemberName("Header");
                    businessType26.AddMemberName("Description");
                    businessType26.AddMemberName("AcceptsExpression");

                    xamlType = businessType26;
                }
                break;
            case 8:// Windows.UI.Xaml.Controls.ISpinnable
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 9:// Windows.UI.Xaml.Controls.IRangeBaseValue
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 10:// Windows.UI.Xaml.Controls.IRangeBaseInformation
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 11:// Microsoft.UI.Xaml.Controls.NumberBoxValidationMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType77 = new XamlUserType(this, typeName, userType, baseType);
                    businessType77.AddEnumValue("InvalidInputOverwritten", (object)((global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.InvalidInputOverwritten)));
                    businessType77.AddEnumValue("Disabled", (object)((global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode.Disabled)));

                    xamlType = businessType77;
                }
                break;
            case 12:// System.Double
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.ValueType");
                    XamlUserType businessType72 = new XamlUserType(this, typeName, userType, baseType);
                    xamlType = businessType72;
                }
                break;
            case 13:// System.Object
                {
                    XamlUserType businessType30 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    xamlType = businessType30;
                }
                break;
            case 14:// Windows.UI.Xaml.Controls.ITextBoxValidation
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 15:// Windows.UI.Xaml.Controls.ITextFieldProperties
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 16:// Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType91 = new XamlUserType(this, typeName, userType, baseType);
                    businessType91.AddEnumValue("Hidden", (object)((global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Hidden)));
                    businessType91.AddEnumValue("Compact", (object)((global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Compact)));
                    businessType91.AddEnumValue("Inline", (object)((global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode.Inline)));

                    xamlType = businessType91;
                }
                break;
            case 17:// Windows.UI.Xaml.Controls.IUIElement10
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 18:// Windows.UI.Xaml.Controls.IDataValidationErrorInformation
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 19:// Windows.UI.Xaml.Controls.TextReadingOrder
                {
                    XamlUserType businessType104 = new XamlUserType(this, typeName, userType, null);
                    businessType104.SetIsReturnTypeStub();
                    xamlType = businessType104;
                }
                break;
            case 20:// Windows.UI.Xaml.Controls.IFrameworkElement2
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 21:// MvvmCross.Platforms.Uap.Views.MvxWindowsPage
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.Page");
                    XamlUserType businessType107 = new XamlUserType(this, typeName, userType, baseType);
                    businessType107.Activator = Activate_21_MvxWindowsPage;
                    businessType107.AddMemberName("WrappedFrame");
                    businessType107.AddMemberName("ViewModel");

                    xamlType = businessType107;
                }
                break;
            case 22:// Windows.UI.Interop.IMarshal
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 23:// Windows.UI.Interop.IDeferral
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 24:// Windows.UI.Xaml.Controls.Orientation
                {
                    XamlUserType businessType124 = new XamlUserType(this, typeName, userType, null);
                    businessType124.SetIsReturnTypeStub();
                    xamlType = businessType124;
                }
                break;
            case 25:// System.Collections.Generic.IDictionary<string, string>
                {
                    XamlUserType businessType125 = new XamlUserType(this, typeName, userType, null);
                    businessType125.SetIsReturnTypeStub();
                    xamlType = businessType125;
                }
                break;
            case 26:// Cydaria.Cobalt.App.Views.UWP.Controls.GridControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType128 = new XamlUserType(this, typeName, userType, baseType);
                    businessType128.Activator = Activate_26_GridControl;
                    businessType128.SetIsLocalType();
                    xamlType = businessType128;
                }
                break;
            case 27:// Cydaria.Cobalt.App.Views.UWP.Activity.SelectActivityView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType132 = new XamlUserType(this, typeName, userType, baseType);
                    businessType132.Activator = Activate_27_SelectActivityView;
                    businessType132.SetIsLocalType();
                    xamlType = businessType132;
                }
                break;
            case 28:// Cydaria.Cobalt.App.Views.UWP.Activity.ActivitiesView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType139 = new XamlUserType(this, typeName, userType, baseType);
                    businessType139.Activator = Activate_28_ActivitiesView;
                    businessType139.SetIsLocalType();
                    xamlType = businessType139;
                }
                break;
            case 29:// Cydaria.Cobalt.App.Views.UWP.Controls.ContentsItemControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType143 = new XamlUserType(this, typeName, userType, baseType);
                    businessType143.Activator = Activate_29_ContentsItemControl;
                    businessType143.SetIsLocalType();
                    xamlType = businessType143;
                }
                break;
            case 30:// Microsoft.Xaml.Interactivity.Interaction
                {
                    XamlUserType businessType155 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType155.AddMemberName("Behaviors");

                    xamlType = businessType155;
                }
                break;
            case 31:// Microsoft.Xaml.Interactivity.BehaviorCollection
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObjectCollection");
                    XamlUserType businessType157 = new XamlUserType(this, typeName, userType, baseType);
                    businessType157.CollectionAdd = VectorAdd_31_BehaviorCollection;
                    businessType157.SetIsReturnTypeStub();
                    xamlType = businessType157;
                }
                break;
            case 32:// Microsoft.Xaml.Interactivity.IAttachedObject
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 33:// Microsoft.Xaml.Interactivity.IBehavior
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 34:// Microsoft.Xaml.Interactivity.EventTriggerBehavior
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Microsoft.Xaml.Interactivity.Trigger");
                    XamlUserType businessType161 = new XamlUserType(this, typeName, userType, baseType);
                    businessType161.SetContentPropertyName("Microsoft.Xaml.Interactivity.Trigger.Actions");
                    businessType161.AddMemberName("EventName");
                    businessType161.AddMemberName("SourceObject");
                    businessType161.Activator = Activate_34_EventTriggerBehavior;

                    xamlType = businessType161;
                }
                break;
            case 35:// Microsoft.Xaml.Interactivity.Trigger
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Microsoft.Xaml.Interactivity.Behavior");
                    XamlUserType businessType175 = new XamlUserType(this, typeName, userType, baseType);
                    businessType175.SetContentPropertyName("Microsoft.Xaml.Interactivity.Trigger.Actions");
                    businessType175.AddMemberName("Actions");

                    xamlType = businessType175;
                }
                break;
            case 36:// Microsoft.Xaml.Interactivity.Behavior
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType189 = new XamlUserType(this, typeName, userType, baseType);
                    businessType189.AddMemberName("AssociatedObject");

                    xamlType = businessType189;
                }
                break;
            case 37:// Microsoft.Xaml.Interactivity.ActionCollection
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObjectCollection");
                    XamlUserType businessType203 = new XamlUserType(this, typeName, userType, baseType);
                    businessType203.CollectionAdd = VectorAdd_37_ActionCollection;
                    businessType203.SetIsReturnTypeStub();
                    xamlType = businessType203;
                }
                break;
            case 38:// Microsoft.Xaml.Interactions.Core.InvokeCommandAction
                {
                    XamlUserType businessType205 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType205.Activator = Activate_38_InvokeCommandAction;
                    businessType205.AddMemberName("Command");
                    businessType205.AddMemberName("CommandParameter");
                    businessType205.AddMemberName("InputConverter");
                    businessType205.AddMemberName("InputConverterParameter");
                    businessType205.AddMemberName("InputConverterLanguage");

                    xamlType = businessType205;
                }
                break;
            case 39:// System.String
                {
                    XamlUserType businessType218 = new XamlUserType(this, typeName, userType, null);
                    businessType218.SetIsReturnTypeStub();
                    xamlType = businessType218;
                }
                break;
            case 40:// Windows.UI.Xaml.Controls.ISelectionFlyoutCalculator
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 41:// Cydaria.Cobalt.App.Views.UWP.Activity.ActivityContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType223 = new XamlUserType(this, typeName, userType, baseType);
                    businessType223.Activator = Activate_41_ActivityContentsView;
                    businessType223.SetIsLocalType();
                    xamlType = businessType223;
                }
                break;
            case 42:// Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType227 = new XamlUserType(this, typeName, userType, baseType);
                    businessType227.Activator = Activate_42_PageWithInteractions;
                    businessType227.AddMemberName("ConfirmationInteraction");
                    businessType227.AddMemberName("InformationInteraction");
                    businessType227.SetIsLocalType();
                    xamlType = businessType227;
                }
                break;
            case 43:// Windows.UI.Xaml.Thickness
                {
                    XamlUserType businessType240 = new XamlUserType(this, typeName, userType, null);
                    businessType240.SetIsReturnTypeStub();
                    xamlType = businessType240;
                }
                break;
            case 44:// Windows.UI.Xaml.HorizontalAlignment
                {
                    XamlUserType businessType243 = new XamlUserType(this, typeName, userType, null);
                    businessType243.SetIsReturnTypeStub();
                    xamlType = businessType243;
                }
                break;
            case 45:// Cydaria.Cobalt.App.Views.UWP.Controls.FormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType248 = new XamlUserType(this, typeName, userType, baseType);
                    businessType248.Activator = Activate_45_FormControl;
                    businessType248.AddMemberName("FormButtons");
                    businessType248.AddMemberName("FormContent");
                    businessType248.AddMemberName("FormTitle");
                    businessType248.AddMemberName("FormSubtitle");
                    businessType248.SetIsLocalType();
                    xamlType = businessType248;
                }
                break;
            case 46:// Cydaria.Cobalt.App.Views.UWP.Activity.ActivityDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType255 = new XamlUserType(this, typeName, userType, baseType);
                    businessType255.Activator = Activate_46_ActivityDetailsView;
                    businessType255.SetIsLocalType();
                    xamlType = businessType255;
                }
                break;
            case 47:// Cydaria.Cobalt.App.Views.UWP.Activity.NewActivityCustomDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType268 = new XamlUserType(this, typeName, userType, baseType);
                    businessType268.Activator = Activate_47_NewActivityCustomDetailsView;
                    businessType268.SetIsLocalType();
                    xamlType = businessType268;
                }
                break;
            case 48:// Cydaria.Cobalt.App.Views.UWP.Activity.NewActivityDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType281 = new XamlUserType(this, typeName, userType, baseType);
                    businessType281.Activator = Activate_48_NewActivityDetailsView;
                    businessType281.SetIsLocalType();
                    xamlType = businessType281;
                }
                break;
            case 49:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionItemContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType294 = new XamlUserType(this, typeName, userType, baseType);
                    businessType294.Activator = Activate_49_ConditionItemContentsView;
                    businessType294.SetIsLocalType();
                    xamlType = businessType294;
                }
                break;
            case 50:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionItemDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType307 = new XamlUserType(this, typeName, userType, baseType);
                    businessType307.Activator = Activate_50_ConditionItemDetailsView;
                    businessType307.SetIsLocalType();
                    xamlType = businessType307;
                }
                break;
            case 51:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.LinkLocationsFormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions");
                    XamlUserType businessType320 = new XamlUserType(this, typeName, userType, baseType);
                    businessType320.Activator = Activate_51_LinkLocationsFormControl;
                    businessType320.SetIsLocalType();
                    xamlType = businessType320;
                }
                break;
            case 52:// Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType332 = new XamlUserType(this, typeName, userType, baseType);
                    businessType332.Activator = Activate_52_ControlWithInteractions;
                    businessType332.AddMemberName("ConfirmationInteraction");
                    businessType332.AddMemberName("InformationInteraction");
                    businessType332.SetIsLocalType();
                    xamlType = businessType332;
                }
                break;
            case 53:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.LocationIams
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType344 = new XamlUserType(this, typeName, userType, baseType);
                    businessType344.Activator = Activate_53_LocationIams;
                    businessType344.AddMemberName("FormButtons");
                    businessType344.AddMemberName("FormTitle");
                    businessType344.AddMemberName("FormSubtitle");
                    businessType344.SetIsLocalType();
                    xamlType = businessType344;
                }
                break;
            case 54:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.Location
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.ControlWithInteractions");
                    XamlUserType businessType354 = new XamlUserType(this, typeName, userType, baseType);
                    businessType354.Activator = Activate_54_Location;
                    businessType354.SetIsLocalType();
                    xamlType = businessType354;
                }
                break;
            case 55:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionItemInitialDetailsFormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType358 = new XamlUserType(this, typeName, userType, baseType);
                    businessType358.Activator = Activate_55_NewConditionItemInitialDetailsFormControl;
                    businessType358.AddMemberName("FormContent");
                    businessType358.AddMemberName("FormButtons");
                    businessType358.AddMemberName("FormTitle");
                    businessType358.AddMemberName("FormSubtitle");
                    businessType358.SetIsLocalType();
                    xamlType = businessType358;
                }
                break;
            case 56:// Telerik.UI.Xaml.Controls.Primitives.RadBusyIndicator
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl");
                    XamlUserType businessType370 = new XamlUserType(this, typeName, userType, baseType);
                    businessType370.Activator = Activate_56_RadBusyIndicator;
                    businessType370.AddMemberName("IsActive");
                    businessType370.AddMemberName("AnimationStyle");
                    businessType370.AddMemberName("InitialDelay");
                    businessType370.AddMemberName("ContentPosition");
                    businessType370.AddMemberName("IndicatorAnimationStyle");

                    xamlType = businessType370;
                }
                break;
            case 57:// Telerik.UI.Xaml.Controls.RadContentControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl");
                    XamlUserType businessType378 = new XamlUserType(this, typeName, userType, baseType);
                    businessType378.Activator = Activate_57_RadContentControl;
                    businessType378.AddMemberName("CurrentVisualState");
                    businessType378.AddMemberName("IsLoaded");
                    businessType378.AddMemberName("IsTemplateApplied");
                    businessType378.AddMemberName("IsFocused");

                    xamlType = businessType378;
                }
                break;
            case 58:// Windows.UI.Xaml.Controls.IControl3
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 59:// Telerik.UI.Xaml.Controls.Primitives.AnimationStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType386 = new XamlUserType(this, typeName, userType, baseType);
                    businessType386.AddEnumValue("AnimationStyle1", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle1)));
                    businessType386.AddEnumValue("AnimationStyle2", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle2)));
                    businessType386.AddEnumValue("AnimationStyle3", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle3)));
                    businessType386.AddEnumValue("AnimationStyle4", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle4)));
                    businessType386.AddEnumValue("AnimationStyle5", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle5)));
                    businessType386.AddEnumValue("AnimationStyle6", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle6)));
                    businessType386.AddEnumValue("AnimationStyle7", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle7)));
                    businessType386.AddEnumValue("AnimationStyle8", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle8)));
                    businessType386.AddEnumValue("AnimationStyle9", (object)((global::Telerik.UI.Xaml.Controls.Primitives.AnimationStyle.AnimationStyle9)));

                    xamlType = businessType386;
                }
                break;
            case 60:// System.Int32
                {
                    XamlUserType businessType412 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    businessType412.SetIsReturnTypeStub();
                    xamlType = businessType412;
                }
                break;
            case 61:// Telerik.UI.Xaml.Controls.Primitives.ContentPosition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType415 = new XamlUserType(this, typeName, userType, baseType);
                    businessType415.AddEnumValue("Left", (object)((global::Telerik.UI.Xaml.Controls.Primitives.ContentPosition.Left)));
                    businessType415.AddEnumValue("Top", (object)((global::Telerik.UI.Xaml.Controls.Primitives.ContentPosition.Top)));
                    businessType415.AddEnumValue("Right", (object)((global::Telerik.UI.Xaml.Controls.Primitives.ContentPosition.Right)));
                    businessType415.AddEnumValue("Bottom", (object)((global::Telerik.UI.Xaml.Controls.Primitives.ContentPosition.Bottom)));

                    xamlType = businessType415;
                }
                break;
            case 62:// Windows.UI.Xaml.Controls.IBusyIndicator
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 63:// Esri.ArcGISRuntime.UI.Controls.MapView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.UI.Controls.GeoView");
                    XamlUserType businessType427 = new XamlUserType(this, typeName, userType, baseType);
                    businessType427.SetContentPropertyName("Esri.ArcGISRuntime.UI.Controls.MapView.Map");
                    businessType427.Activator = Activate_63_MapView;
                    businessType427.AddMemberName("Map");
                    businessType427.AddMemberName("BackgroundGrid");
                    businessType427.AddMemberName("MapScale");
                    businessType427.AddMemberName("MapRotation");
                    businessType427.AddMemberName("UnitsPerPixel");
                    businessType427.AddMemberName("VisibleArea");
                    businessType427.AddMemberName("WrapAroundMode");
                    businessType427.AddMemberName("Labeling");
                    businessType427.AddMemberName("LocationDisplay");
                    businessType427.AddMemberName("Grid");
                    businessType427.AddMemberName("SketchEditor");
                    businessType427.AddMemberName("InteractionOptions");

                    xamlType = businessType427;
                }
                break;
            case 64:// Esri.ArcGISRuntime.UI.Controls.GeoView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.Control");
                    XamlUserType businessType474 = new XamlUserType(this, typeName, userType, baseType);
                    businessType474.AddMemberName("IsAttributionTextVisible");
                    businessType474.AddMemberName("IsCalloutVisible");
                    businessType474.AddMemberName("GraphicsOverlays");
                    businessType474.AddMemberName("AttributionText");
                    businessType474.AddMemberName("SpatialReference");
                    businessType474.AddMemberName("IsWrapAroundEnabled");
                    businessType474.AddMemberName("IsNavigating");
                    businessType474.AddMemberName("DrawStatus");
                    businessType474.AddMemberName("ViewInsets");
                    businessType474.AddMemberName("TimeExtent");
                    businessType474.AddMemberName("Overlays");
                    businessType474.AddMemberName("SelectionProperties");
                    businessType474.AddMemberName("ViewOverlayAnchor");

                    xamlType = businessType474;
                }
                break;
            case 65:// Esri.ArcGISRuntime.Mapping.Map
                {
                    XamlUserType businessType518 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType518.SetContentPropertyName("Esri.ArcGISRuntime.Mapping.Map.OperationalLayers");
                    businessType518.Activator = Activate_65_Map;
                    businessType518.CreateFromStringMethod = Esri.ArcGISRuntime.CreateFromStringHelpers.CreateMapFromStringUrl;
                    businessType518.AddMemberName("OperationalLayers");

                    xamlType = businessType518;
                }
                break;
            case 66:// Esri.ArcGISRuntime.Mapping.LayerCollection
                {
                    XamlUserType businessType529 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeObservableCollection`1<Esri.ArcGISRuntime.Mapping.Layer>"));
                    businessType529.CollectionAdd = VectorAdd_66_LayerCollection;
                    businessType529.SetIsReturnTypeStub();
                    xamlType = businessType529;
                }
                break;
            case 67:// Esri.ArcGISRuntime.RuntimeObservableCollection<Esri.ArcGISRuntime.Mapping.Layer>
                {
                    XamlUserType businessType532 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeCollection`1<Esri.ArcGISRuntime.Mapping.Layer>"));
                    businessType532.CollectionAdd = VectorAdd_67_RuntimeObservableCollection;

                    xamlType = businessType532;
                }
                break;
            case 68:// Esri.ArcGISRuntime.RuntimeCollection<Esri.ArcGISRuntime.Mapping.Layer>
                {
                    XamlUserType businessType537 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType537.CollectionAdd = VectorAdd_68_RuntimeCollection;

                    xamlType = businessType537;
                }
                break;
            case 69:// Esri.ArcGISRuntime.Mapping.Layer
                {
                    XamlUserType businessType542 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType542.AddMemberName("LoadStatus");
                    businessType542.AddMemberName("LoadError");
                    businessType542.AddMemberName("Item");
                    businessType542.AddMemberName("Attribution");
                    businessType542.AddMemberName("Description");
                    businessType542.AddMemberName("MaxScale");
                    businessType542.AddMemberName("MinScale");
                    businessType542.AddMemberName("SpatialReference");
                    businessType542.AddMemberName("Opacity");
                    businessType542.AddMemberName("Id");
                    businessType542.AddMemberName("FullExtent");
                    businessType542.AddMemberName("CanChangeVisibility");
                    businessType542.AddMemberName("IsVisible");
                    businessType542.AddMemberName("IsIdentifyEnabled");
                    businessType542.AddMemberName("Name");
                    businessType542.AddMemberName("ShowInLegend");
                    businessType542.AddMemberName("SublayerContents");

                    xamlType = businessType542;
                }
                break;
            case 70:// Esri.ArcGISRuntime.LoadStatus
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType580 = new XamlUserType(this, typeName, userType, baseType);
                    businessType580.AddEnumValue("Loaded", (object)((global::Esri.ArcGISRuntime.LoadStatus.Loaded)));
                    businessType580.AddEnumValue("Loading", (object)((global::Esri.ArcGISRuntime.LoadStatus.Loading)));
                    businessType580.AddEnumValue("FailedToLoad", (object)((global::Esri.ArcGISRuntime.LoadStatus.FailedToLoad)));
                    businessType580.AddEnumValue("NotLoaded", (object)((global::Esri.ArcGISRuntime.LoadStatus.NotLoaded)));

                    xamlType = businessType580;
                }
                break;
            case 71:// System.Exception
                {
                    XamlUserType businessType586 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType586.SetIsReturnTypeStub();
                    xamlType = businessType586;
                }
                break;
            case 72:// System.Uri
                {
                    XamlUserType businessType589 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType589.SetIsReturnTypeStub();
                    xamlType = businessType589;
                }
                break;
            case 73:// Esri.ArcGISRuntime.Data.Field
                {
                    XamlUserType businessType593 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType593.SetIsReturnTypeStub();
                    xamlType = businessType593;
                }
                break;
            case 74:// Esri.ArcGISRuntime.Geometry.Envelope
                {
                    XamlUserType businessType598 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Geometry.Geometry"));
                    businessType598.SetIsReturnTypeStub();
                    xamlType = businessType598;
                }
                break;
            case 75:// System.DateTimeOffset
                {
                    XamlUserType businessType621 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));

                    xamlType = businessType621;
                }
                break;
            case 76:// Newtonsoft.Json.Linq.JObject
                {
                    XamlUserType businessType630 = new XamlUserType(this, typeName, userType, null);
                    businessType630.SetIsReturnTypeStub();
                    xamlType = businessType630;
                }
                break;
            case 77:// Esri.ArcGISRuntime.Geometry.SpatialReference
                {
                    XamlUserType businessType650 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType650.SetIsReturnTypeStub();
                    xamlType = businessType650;
                }
                break;
            case 78:// Esri.ArcGISRuntime.Geometry.Polygon
                {
                    XamlUserType businessType665 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Geometry.Multipart"));
                    businessType665.SetIsReturnTypeStub();
                    xamlType = businessType665;
                }
                break;
            case 79:// Esri.ArcGISRuntime.Geometry.MapPoint
                {
                    XamlUserType businessType674 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Geometry.Geometry"));

                    xamlType = businessType674;
                }
                break;
            case 80:// Esri.ArcGISRuntime.UI.WrapAroundMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType682 = new XamlUserType(this, typeName, userType, baseType);
                    businessType682.AddEnumValue("EnabledWhenSupported", (object)((global::Esri.ArcGISRuntime.UI.WrapAroundMode.EnabledWhenSupported)));
                    businessType682.AddEnumValue("Disabled", (object)((global::Esri.ArcGISRuntime.UI.WrapAroundMode.Disabled)));

                    xamlType = businessType682;
                }
                break;
            case 81:// Esri.ArcGISRuntime.Mapping.Basemap
                {
                    XamlUserType businessType698 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType698.SetIsReturnTypeStub();
                    xamlType = businessType698;
                }
                break;
            case 82:// Esri.ArcGISRuntime.UI.BackgroundGrid
                {
                    XamlUserType businessType700 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType700.SetIsReturnTypeStub();
                    xamlType = businessType700;
                }
                break;
            case 83:// Esri.ArcGISRuntime.UI.LocationDisplay
                {
                    XamlUserType businessType704 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType704.SetIsReturnTypeStub();
                    xamlType = businessType704;
                }
                break;
            case 84:// Esri.ArcGISRuntime.UI.Grid
                {
                    XamlUserType businessType707 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType707.SetIsReturnTypeStub();
                    xamlType = businessType707;
                }
                break;
            case 85:
                {
                    XamlUserType businessType709 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.UI.InteractionOptions"));
                    businessType709.SetIsReturnTypeStub();
                    xamlType = businessType709;
                }
                break;
            case 86:// Esri.ArcGISRuntime.UI.InteractionOptions
                {
                    XamlUserType businessType711 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));

                    xamlType = businessType711;
                }
                break;
            case 87:// Esri.ArcGISRuntime.UI.GraphicsOverlayCollection
                {
                    XamlUserType businessType721 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeObservableCollection`1<Esri.ArcGISRuntime.UI.GraphicsOverlay>"));
                    businessType721.CollectionAdd = VectorAdd_87_GraphicsOverlayCollection;
                    businessType721.SetIsReturnTypeStub();
                    xamlType = businessType721;
                }
                break;
            case 88:// Esri.ArcGISRuntime.RuntimeObservableCollection<Esri.ArcGISRuntime.UI.GraphicsOverlay>
                {
                    XamlUserType businessType724 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeCollection`1<Esri.ArcGISRuntime.UI.GraphicsOverlay>"));
                    businessType724.CollectionAdd = VectorAdd_88_RuntimeObservableCollection;

                    xamlType = businessType724;
                }
                break;
            case 89:// Esri.ArcGISRuntime.RuntimeCollection<Esri.ArcGISRuntime.UI.GraphicsOverlay>
                {
                    XamlUserType businessType726 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType726.CollectionAdd = VectorAdd_89_RuntimeCollection;

                    xamlType = businessType726;
                }
                break;
            case 90:// Esri.ArcGISRuntime.UI.GraphicsOverlay
                {
                    XamlUserType businessType729 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType729.SetContentPropertyName("Esri.ArcGISRuntime.UI.GraphicsOverlay.Graphics");
                    businessType729.Activator = Activate_90_GraphicsOverlay;
                    businessType729.AddMemberName("Graphics");
                    businessType729.AddMemberName("Id");
                    businessType729.AddMemberName("Extent");
                    businessType729.AddMemberName("RenderingMode");
                    businessType729.AddMemberName("SelectionColor");
                    businessType729.AddMemberName("Renderer");
                    businessType729.AddMemberName("IsVisible");
                    businessType729.AddMemberName("Opacity");
                    businessType729.AddMemberName("ScaleSymbols");
                    businessType729.AddMemberName("IsPopupEnabled");
                    businessType729.AddMemberName("PopupDefinition");
                    businessType729.AddMemberName("MinScale");
                    businessType729.AddMemberName("MaxScale");
                    businessType729.AddMemberName("SceneProperties");
                    businessType729.AddMemberName("SelectedGraphics");
                    businessType729.AddMemberName("LabelDefinitions");
                    businessType729.AddMemberName("LabelsEnabled");

                    xamlType = businessType729;
                }
                break;
            case 91:// Esri.ArcGISRuntime.UI.GraphicCollection
                {
                    XamlUserType businessType738 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeObservableCollection`1<Esri.ArcGISRuntime.UI.Graphic>"));
                    businessType738.CollectionAdd = VectorAdd_91_GraphicCollection;
                    businessType738.SetIsReturnTypeStub();
                    xamlType = businessType738;
                }
                break;
            case 92:// Esri.ArcGISRuntime.RuntimeObservableCollection<Esri.ArcGISRuntime.UI.Graphic>
                {
                    XamlUserType businessType741 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.RuntimeCollection`1<Esri.ArcGISRuntime.UI.Graphic>"));
                    businessType741.CollectionAdd = VectorAdd_92_RuntimeObservableCollection;

                    xamlType = businessType741;
                }
                break;
            case 93:// Esri.ArcGISRuntime.RuntimeCollection<Esri.ArcGISRuntime.UI.Graphic>
                {
                    XamlUserType businessType746 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType746.CollectionAdd = VectorAdd_93_RuntimeCollection;

                    xamlType = businessType746;
                }
                break;
            case 94:// Esri.ArcGISRuntime.UI.Graphic
                {
                    XamlUserType businessType751 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Data.GeoElement"));
                    businessType751.Activator = Activate_94_Graphic;
                    businessType751.AddMemberName("GraphicsOverlay");
                    businessType751.AddMemberName("Geometry");
                    businessType751.AddMemberName("Symbol");
                    businessType751.AddMemberName("IsVisible");
                    businessType751.AddMemberName("IsSelected");
                    businessType751.AddMemberName("ZIndex");

                    xamlType = businessType751;
                }
                break;
            case 95:// Esri.ArcGISRuntime.Data.GeoElement
                {
                    XamlUserType businessType757 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType757.AddMemberName("Attributes");

                    xamlType = businessType757;
                }
                break;
            case 96:// Esri.ArcGISRuntime.Data.ArcGISFeatureTable
                {
                    XamlUserType businessType759 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));

                    xamlType = businessType759;
                }
                break;
            case 97:// Esri.ArcGISRuntime.UI.Controls.IOverlayItemsView
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 98:// System.Collections.Generic.IDictionary
                {
                    XamlUserType businessType762 = new XamlUserType(this, typeName, userType, null);
                    businessType762.DictionaryAdd = MapAdd_98_IDictionary;
                    businessType762.SetIsReturnTypeStub();
                    xamlType = businessType762;
                }
                break;
            case 99:// Esri.ArcGISRuntime.UI.GraphicsRenderingMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType767 = new XamlUserType(this, typeName, userType, baseType);
                    businessType767.AddEnumValue("Dynamic", (object)((global::Esri.ArcGISRuntime.UI.GraphicsRenderingMode.Dynamic)));
                    businessType767.AddEnumValue("Static", (object)((global::Esri.ArcGISRuntime.UI.GraphicsRenderingMode.Static)));

                    xamlType = businessType767;
                }
                break;
            case 100:// System.Boolean
                {
                    XamlUserType businessType770 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    businessType770.SetIsReturnTypeStub();
                    xamlType = businessType770;
                }
                break;
            case 101:// Esri.ArcGISRuntime.Mapping.Popups.PopupDefinition
                {
                    XamlUserType businessType773 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType773.SetIsReturnTypeStub();
                    xamlType = businessType773;
                }
                break;
            case 102:// Esri.ArcGISRuntime.Mapping.Popups.SceneProperties
                {
                    XamlUserType businessType776 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType776.SetIsReturnTypeStub();
                    xamlType = businessType776;
                }
                break;
            case 103:// System.Collections.Generic.IList<Esri.ArcGISRuntime.UI.Graphic>
                {
                    XamlUserType businessType779 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType779.SetIsReturnTypeStub();
                    xamlType = businessType779;
                }
                break;
            case 104:// Esri.ArcGISRuntime.UI.InstanceDataStreamLoader
                {
                    XamlUserType businessType782 = new XamlUserType(this, typeName, userType, null);
                    businessType782.SetIsReturnTypeStub();
                    xamlType = businessType782;
                }
                break;
            case 105:// System.Collections.Generic.IList
                {
                    XamlUserType businessType789 = new XamlUserType(this, typeName, userType, null);
                    businessType789.CollectionAdd = VectorAdd_105_IList;
                    businessType789.SetIsReturnTypeStub();
                    xamlType = businessType789;
                }
                break;
            case 106:// Esri.ArcGISRuntime.Symbology.Symbol
                {
                    XamlUserType businessType790 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));

                    xamlType = businessType790;
                }
                break;
            case 107:// Esri.ArcGISRuntime.UI.DrawStatus
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType797 = new XamlUserType(this, typeName, userType, baseType);
                    businessType797.AddEnumValue("InProgress", (object)((global::Esri.ArcGISRuntime.UI.DrawStatus.InProgress)));
                    businessType797.AddEnumValue("Completed", (object)((global::Esri.ArcGISRuntime.UI.DrawStatus.Completed)));

                    xamlType = businessType797;
                }
                break;
            case 108:// Esri.ArcGISRuntime.UI.Controls.IOverlayItemsControl
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 109:// Esri.ArcGISRuntime.Mapping.Viewpoint
                {
                    XamlUserType businessType803 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType803.SetIsReturnTypeStub();
                    xamlType = businessType803;
                }
                break;
            case 110:// Esri.ArcGISRuntime.UI.Controls.OverlayItemsControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType805 = new XamlUserType(this, typeName, userType, baseType);
                    businessType805.SetContentPropertyName("Esri.ArcGISRuntime.UI.Controls.OverlayItemsControl.Items");
                    businessType805.Activator = Activate_110_OverlayItemsControl;
                    businessType805.AddMemberName("Items");

                    xamlType = businessType805;
                }
                break;
            case 111:// Esri.ArcGISRuntime.UI.Controls.OverlayItemsCollection
                {
                    XamlUserType businessType811 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Object>"));
                    businessType811.CollectionAdd = VectorAdd_111_OverlayItemsCollection;
                    businessType811.SetIsReturnTypeStub();
                    xamlType = businessType811;
                }
                break;
            case 112:// System.Collections.ObjectModel.ObservableCollection<object>
                {
                    XamlUserType businessType816 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Object>"));
                    businessType816.Activator = Activate_112_ObservableCollection;
                    businessType816.CollectionAdd = VectorAdd_112_ObservableCollection;

                    xamlType = businessType816;
                }
                break;
            case 113:// System.Collections.ObjectModel.Collection<object>
                {
                    XamlUserType businessType826 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType826.Activator = Activate_113_Collection;
                    businessType826.CollectionAdd = VectorAdd_113_Collection;

                    xamlType = businessType826;
                }
                break;
            case 114:// System.Collections.Generic.IEnumerable<Esri.ArcGISRuntime.UI.Controls.OverlayItemView>
                {
                    XamlUserType businessType837 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType837.SetIsReturnTypeStub();
                    xamlType = businessType837;
                }
                break;
            case 115:// Esri.ArcGISRuntime.UI.Controls.OverlayItemView
                {
                    XamlUserType businessType843 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Geometry.Geometry"));
                    businessType843.SetIsReturnTypeStub();
                    xamlType = businessType843;
                }
                break;
            case 116:// Esri.ArcGISRuntime.UI.Controls.IGeoView
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 117:// Cydaria.Cobalt.App.Views.UWP.Controls.PopupControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1068 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1068.Activator = Activate_117_PopupControl;
                    businessType1068.SetIsLocalType();
                    xamlType = businessType1068;
                }
                break;
            case 118:// Cydaria.Cobalt.App.Views.UWP.Controls.LegendControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1075 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1075.Activator = Activate_118_LegendControl;
                    businessType1075.SetIsLocalType();
                    xamlType = businessType1075;
                }
                break;
            case 119:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.EditConditionItemLocationsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1079 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1079.Activator = Activate_119_EditConditionItemLocationsView;
                    businessType1079.SetIsLocalType();
                    xamlType = businessType1079;
                }
                break;
            case 120:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionItemCustomDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1092 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1092.Activator = Activate_120_NewConditionItemCustomDetailsView;
                    businessType1092.SetIsLocalType();
                    xamlType = businessType1092;
                }
                break;
            case 121:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionItemDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1105 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1105.Activator = Activate_121_NewConditionItemDetailsView;
                    businessType1105.SetIsLocalType();
                    xamlType = businessType1105;
                }
                break;
            case 122:// Cydaria.Cobalt.App.Views.UWP.Controls.FormInputTemplateSelector
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.DataTemplateSelector");
                    XamlUserType businessType1118 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1118.Activator = Activate_122_FormInputTemplateSelector;
                    businessType1118.AddMemberName("BoolTemplate");
                    businessType1118.AddMemberName("StringTemplate");
                    businessType1118.AddMemberName("GuidTemplate");
                    businessType1118.AddMemberName("AreaTemplate");
                    businessType1118.AddMemberName("OffNetworkReasonTemplate");
                    businessType1118.AddMemberName("IntTemplate");
                    businessType1118.AddMemberName("DateTemplate");
                    businessType1118.SetIsLocalType();
                    xamlType = businessType1118;
                }
                break;
            case 123:// Windows.UI.Xaml.Controls.IControl
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 124:// Cydaria.Cobalt.App.Views.UWP.Controls.FormCheckboxControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1126 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1126.Activator = Activate_124_FormCheckboxControl;
                    businessType1126.SetIsLocalType();
                    xamlType = businessType1126;
                }
                break;
            case 125:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.SlopeGeometryFormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1133 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1133.Activator = Activate_125_SlopeGeometryFormControl;
                    businessType1133.AddMemberName("FormContent");
                    businessType1133.AddMemberName("FormButtons");
                    businessType1133.AddMemberName("FormTitle");
                    businessType1133.AddMemberName("FormSubtitle");
                    businessType1133.SetIsLocalType();
                    xamlType = businessType1133;
                }
                break;
            case 126:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionItemView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1135 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1135.Activator = Activate_126_NewConditionItemView;
                    businessType1135.SetIsLocalType();
                    xamlType = businessType1135;
                }
                break;
            case 127:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionSetsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1148 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1148.Activator = Activate_127_ConditionSetsView;
                    businessType1148.SetIsLocalType();
                    xamlType = businessType1148;
                }
                break;
            case 128:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionSetContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1161 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1161.Activator = Activate_128_ConditionSetContentsView;
                    businessType1161.SetIsLocalType();
                    xamlType = businessType1161;
                }
                break;
            case 129:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionSetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1174 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1174.Activator = Activate_129_ConditionSetDetailsView;
                    businessType1174.SetIsLocalType();
                    xamlType = businessType1174;
                }
                break;
            case 130:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionSetEditSetCompositionView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1187 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1187.Activator = Activate_130_ConditionSetEditSetCompositionView;
                    businessType1187.SetIsLocalType();
                    xamlType = businessType1187;
                }
                break;
            case 131:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionSetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1200 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1200.Activator = Activate_131_NewConditionSetDetailsView;
                    businessType1200.SetIsLocalType();
                    xamlType = businessType1200;
                }
                break;
            case 132:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewConditionSetItemsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1213 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1213.Activator = Activate_132_NewConditionSetItemsView;
                    businessType1213.SetIsLocalType();
                    xamlType = businessType1213;
                }
                break;
            case 133:// Cydaria.Cobalt.App.Views.UWP.Binding.BooleanToVisibilityConverter
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Object");
                    XamlUserType businessType1226 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1226.Activator = Activate_133_BooleanToVisibilityConverter;
                    businessType1226.SetIsLocalType();
                    xamlType = businessType1226;
                }
                break;
            case 134:// Cydaria.Cobalt.App.Views.UWP.Binding.InvertedBooleanToVisibilityConverter
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Object");
                    XamlUserType businessType1237 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1237.Activator = Activate_134_InvertedBooleanToVisibilityConverter;
                    businessType1237.SetIsLocalType();
                    xamlType = businessType1237;
                }
                break;
            case 135:// Cydaria.Cobalt.App.Views.UWP.Binding.InvertedBooleanConverter
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Object");
                    XamlUserType businessType1244 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1244.Activator = Activate_135_InvertedBooleanConverter;
                    businessType1244.SetIsLocalType();
                    xamlType = businessType1244;
                }
                break;
            case 136:// Cydaria.Cobalt.App.Views.UWP.Binding.SelectionModeConverter
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Object");
                    XamlUserType businessType1250 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1250.Activator = Activate_136_SelectionModeConverter;
                    businessType1250.SetIsLocalType();
                    xamlType = businessType1250;
                }
                break;
            case 137:// Cydaria.Cobalt.App.Views.UWP.Dialog.InformationDialog
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentDialog");
                    XamlUserType businessType1256 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1256.Activator = Activate_137_InformationDialog;
                    businessType1256.SetIsLocalType();
                    xamlType = businessType1256;
                }
                break;
            case 138:// Windows.UI.Xaml.Controls.IContentDialog
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 139:// Cydaria.Cobalt.App.Views.UWP.Dialog.QuestionDialog
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentDialog");
                    XamlUserType businessType1263 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1263.Activator = Activate_139_QuestionDialog;
                    businessType1263.SetIsLocalType();
                    xamlType = businessType1263;
                }
                break;
            case 140:// Cydaria.Cobalt.App.Views.UWP.Document.DocumentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1267 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1267.Activator = Activate_140_DocumentsView;
                    businessType1267.SetIsLocalType();
                    xamlType = businessType1267;
                }
                break;
            case 141:// Cydaria.Cobalt.App.Views.UWP.Document.DocumentDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1280 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1280.Activator = Activate_141_DocumentDetailsView;
                    businessType1280.SetIsLocalType();
                    xamlType = businessType1280;
                }
                break;
            case 142:// Cydaria.Cobalt.App.Views.UWP.Document.NewDocumentDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1293 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1293.Activator = Activate_142_NewDocumentDetailsView;
                    businessType1293.SetIsLocalType();
                    xamlType = businessType1293;
                }
                break;
            case 143:// Cydaria.Cobalt.App.Views.UWP.Controls.FooterControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1306 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1306.Activator = Activate_143_FooterControl;
                    businessType1306.SetIsLocalType();
                    xamlType = businessType1306;
                }
                break;
            case 144:// Microsoft.Xaml.Interactions.Core.DataTriggerBehavior
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Microsoft.Xaml.Interactivity.Trigger");
                    XamlUserType businessType1313 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1313.SetContentPropertyName("Microsoft.Xaml.Interactivity.Trigger.Actions");
                    businessType1313.Activator = Activate_144_DataTriggerBehavior;
                    businessType1313.AddMemberName("Binding");
                    businessType1313.AddMemberName("Value");
                    businessType1313.AddMemberName("ComparisonCondition");

                    xamlType = businessType1313;
                }
                break;
            case 145:// Microsoft.Xaml.Interactions.Core.ComparisonConditionType
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType1319 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1319.AddEnumValue("Equal", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.Equal)));
                    businessType1319.AddEnumValue("NotEqual", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.NotEqual)));
                    businessType1319.AddEnumValue("LessThan", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.LessThan)));
                    businessType1319.AddEnumValue("LessThanOrEqual", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.LessThanOrEqual)));
                    businessType1319.AddEnumValue("GreaterThan", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.GreaterThan)));
                    businessType1319.AddEnumValue("GreaterThanOrEqual", (object)((global::Microsoft.Xaml.Interactions.Core.ComparisonConditionType.GreaterThanOrEqual)));

                    xamlType = businessType1319;
                }
                break;
            case 146:// Microsoft.Xaml.Interactions.Core.ChangePropertyAction
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType1330 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1330.Activator = Activate_146_ChangePropertyAction;
                    businessType1330.AddMemberName("PropertyName");
                    businessType1330.AddMemberName("Value");
                    businessType1330.AddMemberName("TargetObject");

                    xamlType = businessType1330;
                }
                break;
            case 147:// Microsoft.Xaml.Interactions.Media.IMouseDoubleClickActions
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 148:// Cydaria.Cobalt.App.Views.UWP.Controls.SideBlockControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1336 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1336.Activator = Activate_148_SideBlockControl;
                    businessType1336.SetIsLocalType();
                    xamlType = businessType1336;
                }
                break;
            case 149:// Cydaria.Cobalt.App.Views.UWP.Gadget.GadgetView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1342 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1342.Activator = Activate_149_GadgetView;
                    businessType1342.SetIsLocalType();
                    xamlType = businessType1342;
                }
                break;
            case 150:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.GeotechnicalAssetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1355 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1355.Activator = Activate_150_GeotechnicalAssetDetailsView;
                    businessType1355.SetIsLocalType();
                    xamlType = businessType1355;
                }
                break;
            case 151:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.NewGeotechnicalAssetInitialDetailsFormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1368 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1368.Activator = Activate_151_NewGeotechnicalAssetInitialDetailsFormControl;
                    businessType1368.AddMemberName("FormContent");
                    businessType1368.AddMemberName("FormButtons");
                    businessType1368.AddMemberName("FormTitle");
                    businessType1368.AddMemberName("FormSubtitle");
                    businessType1368.SetIsLocalType();
                    xamlType = businessType1368;
                }
                break;
            case 152:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.EditGeotechnicalAssetLocationsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1380 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1380.Activator = Activate_152_EditGeotechnicalAssetLocationsView;
                    businessType1380.SetIsLocalType();
                    xamlType = businessType1380;
                }
                break;
            case 153:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.GeotechnicalAssetMapView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1392 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1392.Activator = Activate_153_GeotechnicalAssetMapView;
                    businessType1392.SetIsLocalType();
                    xamlType = businessType1392;
                }
                break;
            case 154:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.GeotechnicalAssetsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1404 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1404.Activator = Activate_154_GeotechnicalAssetsView;
                    businessType1404.SetIsLocalType();
                    xamlType = businessType1404;
                }
                break;
            case 155:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.GeotechnicalAssetContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1416 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1416.Activator = Activate_155_GeotechnicalAssetContentsView;
                    businessType1416.SetIsLocalType();
                    xamlType = businessType1416;
                }
                break;
            case 156:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.ConditionItemsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1428 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1428.Activator = Activate_156_ConditionItemsView;
                    businessType1428.SetIsLocalType();
                    xamlType = businessType1428;
                }
                break;
            case 157:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.NewGeotechnicalAssetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1432 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1432.Activator = Activate_157_NewGeotechnicalAssetDetailsView;
                    businessType1432.SetIsLocalType();
                    xamlType = businessType1432;
                }
                break;
            case 158:// Cydaria.Cobalt.App.Views.UWP.Controls.FormOffNetworkReasonControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1445 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1445.Activator = Activate_158_FormOffNetworkReasonControl;
                    businessType1445.SetIsLocalType();
                    xamlType = businessType1445;
                }
                break;
            case 159:// Cydaria.Cobalt.App.Views.UWP.Controls.FormPicklistControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1449 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1449.Activator = Activate_159_FormPicklistControl;
                    businessType1449.SetIsLocalType();
                    xamlType = businessType1449;
                }
                break;
            case 160:// Cydaria.Cobalt.App.Views.UWP.Geotechnical.NewGeotechnicalAssetView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1453 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1453.Activator = Activate_160_NewGeotechnicalAssetView;
                    businessType1453.SetIsLocalType();
                    xamlType = businessType1453;
                }
                break;
            case 161:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventoryItemContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1466 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1466.Activator = Activate_161_InventoryItemContentsView;
                    businessType1466.SetIsLocalType();
                    xamlType = businessType1466;
                }
                break;
            case 162:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventoryItemDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1479 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1479.Activator = Activate_162_InventoryItemDetailsView;
                    businessType1479.SetIsLocalType();
                    xamlType = businessType1479;
                }
                break;
            case 163:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventoryItemInitialDetailsFormControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1492 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1492.Activator = Activate_163_NewInventoryItemInitialDetailsFormControl;
                    businessType1492.AddMemberName("FormContent");
                    businessType1492.AddMemberName("FormButtons");
                    businessType1492.AddMemberName("FormTitle");
                    businessType1492.AddMemberName("FormSubtitle");
                    businessType1492.SetIsLocalType();
                    xamlType = businessType1492;
                }
                break;
            case 164:// Cydaria.Cobalt.App.Views.UWP.Inventory.EditInventoryItemLocationsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1504 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1504.Activator = Activate_164_EditInventoryItemLocationsView;
                    businessType1504.SetIsLocalType();
                    xamlType = businessType1504;
                }
                break;
            case 165:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventoryItemsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1516 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1516.Activator = Activate_165_InventoryItemsView;
                    businessType1516.SetIsLocalType();
                    xamlType = businessType1516;
                }
                break;
            case 166:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventoryItemCustomDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1529 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1529.Activator = Activate_166_NewInventoryItemCustomDetailsView;
                    businessType1529.SetIsLocalType();
                    xamlType = businessType1529;
                }
                break;
            case 167:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventoryItemDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1542 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1542.Activator = Activate_167_NewInventoryItemDetailsView;
                    businessType1542.SetIsLocalType();
                    xamlType = businessType1542;
                }
                break;
            case 168:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventoryItemView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1555 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1555.Activator = Activate_168_NewInventoryItemView;
                    businessType1555.SetIsLocalType();
                    xamlType = businessType1555;
                }
                break;
            case 169:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventorySetContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1568 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1568.Activator = Activate_169_InventorySetContentsView;
                    businessType1568.SetIsLocalType();
                    xamlType = businessType1568;
                }
                break;
            case 170:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventorySetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1581 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1581.Activator = Activate_170_InventorySetDetailsView;
                    businessType1581.SetIsLocalType();
                    xamlType = businessType1581;
                }
                break;
            case 171:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventorySetEditSetCompositionView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1594 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1594.Activator = Activate_171_InventorySetEditSetCompositionView;
                    businessType1594.SetIsLocalType();
                    xamlType = businessType1594;
                }
                break;
            case 172:// Cydaria.Cobalt.App.Views.UWP.Inventory.InventorySetsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1607 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1607.Activator = Activate_172_InventorySetsView;
                    businessType1607.SetIsLocalType();
                    xamlType = businessType1607;
                }
                break;
            case 173:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventorySetItemsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1620 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1620.Activator = Activate_173_NewInventorySetItemsView;
                    businessType1620.SetIsLocalType();
                    xamlType = businessType1620;
                }
                break;
            case 174:// Cydaria.Cobalt.App.Views.UWP.Inventory.NewInventorySetDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1633 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1633.Activator = Activate_174_NewInventorySetDetailsView;
                    businessType1633.SetIsLocalType();
                    xamlType = businessType1633;
                }
                break;
            case 175:// Cydaria.Cobalt.App.Views.UWP.Location.LocationDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1646 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1646.Activator = Activate_175_LocationDetailsView;
                    businessType1646.SetIsLocalType();
                    xamlType = businessType1646;
                }
                break;
            case 176:// Cydaria.Cobalt.App.Views.UWP.Location.EditLocationView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1659 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1659.Activator = Activate_176_EditLocationView;
                    businessType1659.SetIsLocalType();
                    xamlType = businessType1659;
                }
                break;
            case 177:// Cydaria.Cobalt.App.Views.UWP.Location.LocationsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1672 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1672.Activator = Activate_177_LocationsView;
                    businessType1672.SetIsLocalType();
                    xamlType = businessType1672;
                }
                break;
            case 178:// Cydaria.Cobalt.App.Views.UWP.Location.NewLocationView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1685 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1685.Activator = Activate_178_NewLocationView;
                    businessType1685.SetIsLocalType();
                    xamlType = businessType1685;
                }
                break;
            case 179:// Cydaria.Cobalt.App.Views.UWP.Networking.NrmrDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1698 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1698.Activator = Activate_179_NrmrDetailsView;
                    businessType1698.SetIsLocalType();
                    xamlType = businessType1698;
                }
                break;
            case 180:// Cydaria.Cobalt.App.Views.UWP.Networking.NewNrmrDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1711 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1711.Activator = Activate_180_NewNrmrDetailsView;
                    businessType1711.SetIsLocalType();
                    xamlType = businessType1711;
                }
                break;
            case 181:// Cydaria.Cobalt.App.Views.UWP.Networking.NrmrsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1724 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1724.Activator = Activate_181_NrmrsView;
                    businessType1724.SetIsLocalType();
                    xamlType = businessType1724;
                }
                break;
            case 182:// Cydaria.Cobalt.App.Views.UWP.Package.DeletePackageView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType1737 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1737.Activator = Activate_182_DeletePackageView;
                    businessType1737.SetIsLocalType();
                    xamlType = businessType1737;
                }
                break;
            case 183:// Cydaria.Cobalt.App.Views.UWP.Package.PackageContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1750 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1750.Activator = Activate_183_PackageContentsView;
                    businessType1750.SetIsLocalType();
                    xamlType = businessType1750;
                }
                break;
            case 184:// Cydaria.Cobalt.App.Views.UWP.Package.PackageMapView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1763 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1763.Activator = Activate_184_PackageMapView;
                    businessType1763.SetIsLocalType();
                    xamlType = businessType1763;
                }
                break;
            case 185:// Cydaria.Cobalt.App.Views.UWP.Package.DefinePackageExtentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1776 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1776.Activator = Activate_185_DefinePackageExtentsView;
                    businessType1776.SetIsLocalType();
                    xamlType = businessType1776;
                }
                break;
            case 186:// Cydaria.Cobalt.App.Views.UWP.Controls.FormTextboxControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1789 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1789.Activator = Activate_186_FormTextboxControl;
                    businessType1789.SetIsLocalType();
                    xamlType = businessType1789;
                }
                break;
            case 187:// Cydaria.Cobalt.App.Views.UWP.Package.NewPackageDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1793 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1793.Activator = Activate_187_NewPackageDetailsView;
                    businessType1793.SetIsLocalType();
                    xamlType = businessType1793;
                }
                break;
            case 188:// Cydaria.Cobalt.App.Views.UWP.Controls.PackagesItemControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1805 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1805.Activator = Activate_188_PackagesItemControl;
                    businessType1805.SetIsLocalType();
                    xamlType = businessType1805;
                }
                break;
            case 189:// Cydaria.Cobalt.App.Views.UWP.Package.PackagesView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1809 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1809.Activator = Activate_189_PackagesView;
                    businessType1809.SetIsLocalType();
                    xamlType = businessType1809;
                }
                break;
            case 190:// Cydaria.Cobalt.App.Views.UWP.Controls.FormDateboxControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1821 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1821.Activator = Activate_190_FormDateboxControl;
                    businessType1821.SetIsLocalType();
                    xamlType = businessType1821;
                }
                break;
            case 191:// Cydaria.Cobalt.App.Views.UWP.Controls.FormNumberControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1825 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1825.Activator = Activate_191_FormNumberControl;
                    businessType1825.SetIsLocalType();
                    xamlType = businessType1825;
                }
                break;
            case 192:// Cydaria.Cobalt.App.Views.UWP.Controls.FormAreaControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl");
                    XamlUserType businessType1828 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1828.Activator = Activate_192_FormAreaControl;
                    businessType1828.SetIsLocalType();
                    xamlType = businessType1828;
                }
                break;
            case 193:// Cydaria.Cobalt.App.Views.UWP.Controls.ExtendedComboBox
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.ComboBox");
                    XamlUserType businessType1830 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1830.Activator = Activate_193_ExtendedComboBox;
                    businessType1830.SetIsLocalType();
                    xamlType = businessType1830;
                }
                break;
            case 194:// Windows.UI.Xaml.Controls.IFrameworkElement3
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 195:// Windows.UI.Xaml.Controls.IFrameworkElement5
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 196:// Cydaria.Cobalt.App.Views.UWP.Assets.SelectPackageAssetsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType1833 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1833.Activator = Activate_196_SelectPackageAssetsView;
                    businessType1833.SetIsLocalType();
                    xamlType = businessType1833;
                }
                break;
            case 197:// Telerik.UI.Xaml.Controls.Grid.RadDataGrid
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl");
                    XamlUserType businessType1846 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1846.Activator = Activate_197_RadDataGrid;
                    businessType1846.AddMemberName("SelectionMode");
                    businessType1846.AddMemberName("UserGroupMode");
                    businessType1846.AddMemberName("ItemsSource");
                    businessType1846.AddMemberName("ColumnDataOperationsMode");
                    businessType1846.AddMemberName("Columns");
                    businessType1846.AddMemberName("AutoGenerateColumns");
                    businessType1846.AddMemberName("FrozenColumnCount");
                    businessType1846.AddMemberName("CanUserChooseColumns");
                    businessType1846.AddMemberName("RealizedItemsVerticalBufferScale");
                    businessType1846.AddMemberName("IsBusyIndicatorEnabled");
                    businessType1846.AddMemberName("UserFilterMode");
                    businessType1846.AddMemberName("UserColumnReorderMode");
                    businessType1846.AddMemberName("ColumnResizeHandleDisplayMode");
                    businessType1846.AddMemberName("UserSortMode");
                    businessType1846.AddMemberName("IndentWidth");
                    businessType1846.AddMemberName("GroupHeaderDisplayMode");
                    businessType1846.AddMemberName("GroupHeaderTemplate");
                    businessType1846.AddMemberName("GroupHeaderTemplateSelector");
                    businessType1846.AddMemberName("GroupHeaderStyle");
                    businessType1846.AddMemberName("GroupHeaderStyleSelector");
                    businessType1846.AddMemberName("Commands");
                    businessType1846.AddMemberName("RowHeight");
                    businessType1846.AddMemberName("CommandService");
                    businessType1846.AddMemberName("DragBehavior");
                    businessType1846.AddMemberName("ListenForNestedPropertyChange");
                    businessType1846.AddMemberName("GroupPanelPosition");
                    businessType1846.AddMemberName("CurrentItem");
                    businessType1846.AddMemberName("EnsureCurrentItemIntoView");
                    businessType1846.AddMemberName("IsSynchronizedWithCurrentItem");
                    businessType1846.AddMemberName("IncrementalLoadingMode");
                    businessType1846.AddMemberName("SortDescriptors");
                    businessType1846.AddMemberName("GroupDescriptors");
                    businessType1846.AddMemberName("FilterDescriptors");
                    businessType1846.AddMemberName("AggregateDescriptors");
                    businessType1846.AddMemberName("RowBackground");
                    businessType1846.AddMemberName("RowBackgroundSelector");
                    businessType1846.AddMemberName("AlternateRowBackground");
                    businessType1846.AddMemberName("AlternationStep");
                    businessType1846.AddMemberName("AlternationStartIndex");
                    businessType1846.AddMemberName("GridLinesBrush");
                    businessType1846.AddMemberName("GridLinesVisibility");
                    businessType1846.AddMemberName("GridLinesThickness");
                    businessType1846.AddMemberName("UserEditMode");
                    businessType1846.AddMemberName("ExternalEditor");
                    businessType1846.AddMemberName("HitTestService");
                    businessType1846.AddMemberName("RowDetailsDisplayMode");
                    businessType1846.AddMemberName("RowDetailsTemplate");
                    businessType1846.AddMemberName("SelectionUnit");
                    businessType1846.AddMemberName("SelectedItem");
                    businessType1846.AddMemberName("SelectedItems");
                    businessType1846.AddMemberName("HideFlyoutOnBackButtonPressed");

                    xamlType = businessType1846;
                }
                break;
            case 198:// Telerik.UI.Xaml.Controls.RadControl
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.Control");
                    XamlUserType businessType1970 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1970.AddMemberName("CurrentVisualState");

                    xamlType = businessType1970;
                }
                break;
            case 199:// Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType1971 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1971.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode.None)));
                    businessType1971.AddEnumValue("Single", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode.Single)));
                    businessType1971.AddEnumValue("Multiple", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode.Multiple)));
                    businessType1971.AddEnumValue("Extended", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionMode.Extended)));

                    xamlType = businessType1971;
                }
                break;
            case 200:// Telerik.UI.Xaml.Controls.Grid.DataGridUserGroupMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType1975 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1975.AddEnumValue("Auto", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserGroupMode.Auto)));
                    businessType1975.AddEnumValue("Enabled", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserGroupMode.Enabled)));
                    businessType1975.AddEnumValue("Disabled", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserGroupMode.Disabled)));

                    xamlType = businessType1975;
                }
                break;
            case 201:// Telerik.UI.Xaml.Controls.Grid.Primitives.ColumnDataOperationsMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType1978 = new XamlUserType(this, typeName, userType, baseType);
                    businessType1978.AddEnumValue("Inline", (object)((global::Telerik.UI.Xaml.Controls.Grid.Primitives.ColumnDataOperationsMode.Inline)));
                    businessType1978.AddEnumValue("Flyout", (object)((global::Telerik.UI.Xaml.Controls.Grid.Primitives.ColumnDataOperationsMode.Flyout)));

                    xamlType = businessType1978;
                }
                break;
            case 202:// Telerik.UI.Xaml.Controls.Grid.DataGridColumnCollection
                {
                    XamlUserType businessType1985 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Grid.DataGridColumn>"));
                    businessType1985.CollectionAdd = VectorAdd_202_DataGridColumnCollection;
                    businessType1985.SetIsReturnTypeStub();
                    xamlType = businessType1985;
                }
                break;
            case 203:// System.Collections.ObjectModel.ObservableCollection<Telerik.UI.Xaml.Controls.Grid.DataGridColumn>
                {
                    XamlUserType businessType1988 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Grid.DataGridColumn>"));
                    businessType1988.Activator = Activate_203_ObservableCollection;
                    businessType1988.CollectionAdd = VectorAdd_203_ObservableCollection;

                    xamlType = businessType1988;
                }
                break;
            case 204:// System.Collections.ObjectModel.Collection<Telerik.UI.Xaml.Controls.Grid.DataGridColumn>
                {
                    XamlUserType businessType1998 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType1998.Activator = Activate_204_Collection;
                    businessType1998.CollectionAdd = VectorAdd_204_Collection;

                    xamlType = businessType1998;
                }
                break;
            case 205:// Telerik.UI.Xaml.Controls.Grid.DataGridColumn
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject");
                    XamlUserType businessType2009 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2009.AddMemberName("IsCellFlyoutEnabled");
                    businessType2009.AddMemberName("CellDecorationStyle");
                    businessType2009.AddMemberName("CellDecorationStyleSelector");
                    businessType2009.AddMemberName("Name");
                    businessType2009.AddMemberName("CanUserEdit");
                    businessType2009.AddMemberName("CanUserResize");
                    businessType2009.AddMemberName("CanUserFilter");
                    businessType2009.AddMemberName("CanUserReorder");
                    businessType2009.AddMemberName("CanUserGroup");
                    businessType2009.AddMemberName("CanUserSort");
                    businessType2009.AddMemberName("IsVisible");
                    businessType2009.AddMemberName("HeaderStyle");
                    businessType2009.AddMemberName("SizeMode");
                    businessType2009.AddMemberName("Width");
                    businessType2009.AddMemberName("ActualWidth");
                    businessType2009.AddMemberName("IsAutoGenerated");
                    businessType2009.AddMemberName("Header");
                    businessType2009.AddMemberName("SortDirection");
                    businessType2009.AddMemberName("DataOperationsFlyoutTemplate");

                    xamlType = businessType2009;
                }
                break;
            case 206:// Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType2049 = new XamlUserType(this, typeName, userType, baseType);

                    xamlType = businessType2049;
                }
                break;
            case 207:// Telerik.UI.Xaml.Controls.Grid.Primitives.IVirtualizingCellsControlOwner
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 208:// Telerik.UI.Xaml.Controls.Grid.DataGridColumnSizeMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2058 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2058.AddEnumValue("Stretch", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnSizeMode.Stretch)));
                    businessType2058.AddEnumValue("Auto", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnSizeMode.Auto)));
                    businessType2058.AddEnumValue("Fixed", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnSizeMode.Fixed)));

                    xamlType = businessType2058;
                }
                break;
            case 209:// Telerik.UI.Xaml.Controls.Grid.SortDirection
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2063 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2063.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.SortDirection.None)));
                    businessType2063.AddEnumValue("Ascending", (object)((global::Telerik.UI.Xaml.Controls.Grid.SortDirection.Ascending)));
                    businessType2063.AddEnumValue("Descending", (object)((global::Telerik.UI.Xaml.Controls.Grid.SortDirection.Descending)));

                    xamlType = businessType2063;
                }
                break;
            case 210:// Telerik.UI.Xaml.Controls.Grid.DataGridUserFilterMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2066 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2066.AddEnumValue("Auto", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserFilterMode.Auto)));
                    businessType2066.AddEnumValue("Enabled", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserFilterMode.Enabled)));
                    businessType2066.AddEnumValue("Disabled", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserFilterMode.Disabled)));

                    xamlType = businessType2066;
                }
                break;
            case 211:// Telerik.UI.Xaml.Controls.Grid.DataGridUserColumnReorderMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2069 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2069.AddEnumValue("Interactive", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserColumnReorderMode.Interactive)));
                    businessType2069.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserColumnReorderMode.None)));

                    xamlType = businessType2069;
                }
                break;
            case 212:// Telerik.UI.Xaml.Controls.Grid.DataGridColumnResizeHandleDisplayMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2071 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2071.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnResizeHandleDisplayMode.None)));
                    businessType2071.AddEnumValue("Always", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnResizeHandleDisplayMode.Always)));
                    businessType2071.AddEnumValue("OnColumnHeaderActionFlyoutOpen", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridColumnResizeHandleDisplayMode.OnColumnHeaderActionFlyoutOpen)));

                    xamlType = businessType2071;
                }
                break;
            case 213:// Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2075 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2075.AddEnumValue("Auto", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode.Auto)));
                    businessType2075.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode.None)));
                    businessType2075.AddEnumValue("Single", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode.Single)));
                    businessType2075.AddEnumValue("Multiple", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserSortMode.Multiple)));

                    xamlType = businessType2075;
                }
                break;
            case 214:// Telerik.UI.Xaml.Controls.Grid.DataGridGroupHeaderDisplayMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2080 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2080.AddEnumValue("Frozen", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridGroupHeaderDisplayMode.Frozen)));
                    businessType2080.AddEnumValue("Scrollable", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridGroupHeaderDisplayMode.Scrollable)));

                    xamlType = businessType2080;
                }
                break;
            case 215:// Telerik.UI.Xaml.Controls.Primitives.CommandCollection<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>
                {
                    XamlUserType businessType2091 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Grid.RadDataGrid, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>"));
                    businessType2091.CollectionAdd = VectorAdd_215_CommandCollection;
                    businessType2091.SetIsReturnTypeStub();
                    xamlType = businessType2091;
                }
                break;
            case 216:// Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection<Telerik.UI.Xaml.Controls.Grid.RadDataGrid, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>
                {
                    XamlUserType businessType2103 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>"));
                    businessType2103.CollectionAdd = VectorAdd_216_AttachableObjectCollection;

                    xamlType = businessType2103;
                }
                break;
            case 217:// System.Collections.ObjectModel.ObservableCollection<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>
                {
                    XamlUserType businessType2113 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>"));
                    businessType2113.Activator = Activate_217_ObservableCollection;
                    businessType2113.CollectionAdd = VectorAdd_217_ObservableCollection;

                    xamlType = businessType2113;
                }
                break;
            case 218:// System.Collections.ObjectModel.Collection<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>>
                {
                    XamlUserType businessType2124 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2124.Activator = Activate_218_Collection;
                    businessType2124.CollectionAdd = VectorAdd_218_Collection;

                    xamlType = businessType2124;
                }
                break;
            case 219:// Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>
                {
                    XamlUserType businessType2128 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));

                    xamlType = businessType2128;
                }
                break;
            case 220:// Telerik.UI.Xaml.Controls.Primitives.AttachableObject<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>
                {
                    XamlUserType businessType2160 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                    businessType2160.AddMemberName("Owner");

                    xamlType = businessType2160;
                }
                break;
            case 221:
                {
                    XamlUserType businessType2167 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));
                    businessType2167.SetIsReturnTypeStub();
                    xamlType = businessType2167;
                }
                break;
            case 222:// Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>
                {
                    XamlUserType businessType2169 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));

                    xamlType = businessType2169;
                }
                break;
            case 223:// Telerik.UI.Xaml.Controls.Primitives.ServiceBase<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>
                {
                    XamlUserType businessType2172 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));

                    xamlType = businessType2172;
                }
                break;
            case 224:
                {
                    XamlUserType businessType2175 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));
                    businessType2175.SetIsReturnTypeStub();
                    xamlType = businessType2175;
                }
                break;
            case 225:// Telerik.UI.Xaml.Controls.Grid.GroupPanelPosition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2177 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2177.AddEnumValue("Left", (object)((global::Telerik.UI.Xaml.Controls.Grid.GroupPanelPosition.Left)));
                    businessType2177.AddEnumValue("Bottom", (object)((global::Telerik.UI.Xaml.Controls.Grid.GroupPanelPosition.Bottom)));

                    xamlType = businessType2177;
                }
                break;
            case 226:// Telerik.Core.Data.BatchLoadingMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2178 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2178.AddEnumValue("Auto", (object)((global::Telerik.Core.Data.BatchLoadingMode.Auto)));
                    businessType2178.AddEnumValue("Explicit", (object)((global::Telerik.Core.Data.BatchLoadingMode.Explicit)));

                    xamlType = businessType2178;
                }
                break;
            case 227:// Telerik.Data.Core.SortDescriptorCollection
                {
                    XamlUserType businessType2185 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.SortDescriptorBase>"));
                    businessType2185.CollectionAdd = VectorAdd_227_SortDescriptorCollection;
                    businessType2185.SetIsReturnTypeStub();
                    xamlType = businessType2185;
                }
                break;
            case 228:// Telerik.Data.Core.DataDescriptorCollection<Telerik.Data.Core.SortDescriptorBase>
                {
                    XamlUserType businessType2188 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.SortDescriptorBase>"));
                    businessType2188.CollectionAdd = VectorAdd_228_DataDescriptorCollection;

                    xamlType = businessType2188;
                }
                break;
            case 229:// System.Collections.ObjectModel.ObservableCollection<Telerik.Data.Core.SortDescriptorBase>
                {
                    XamlUserType businessType2193 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.SortDescriptorBase>"));
                    businessType2193.Activator = Activate_229_ObservableCollection;
                    businessType2193.CollectionAdd = VectorAdd_229_ObservableCollection;

                    xamlType = businessType2193;
                }
                break;
            case 230:// System.Collections.ObjectModel.Collection<Telerik.Data.Core.SortDescriptorBase>
                {
                    XamlUserType businessType2200 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2200.Activator = Activate_230_Collection;
                    businessType2200.CollectionAdd = VectorAdd_230_Collection;

                    xamlType = businessType2200;
                }
                break;
            case 231:// Telerik.Data.Core.SortDescriptorBase
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.Data.Core.OrderedDescriptor");
                    XamlUserType businessType2204 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2204.AddMemberName("Comparer");

                    xamlType = businessType2204;
                }
                break;
            case 232:// Telerik.Data.Core.OrderedDescriptor
                {
                    XamlUserType businessType2205 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));
                    businessType2205.AddMemberName("SortOrder");

                    xamlType = businessType2205;
                }
                break;
            case 233:// Telerik.Data.Core.DataDescriptor
                {
                    XamlUserType businessType2228 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Core.ViewModelBase"));

                    xamlType = businessType2228;
                }
                break;
            case 234:// Telerik.Core.ViewModelBase
                {
                    XamlUserType businessType2234 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));

                    xamlType = businessType2234;
                }
                break;
            case 235:// Telerik.Core.IDataSortDescriptor
                {
                    XamlUserType businessType2247 = new XamlUserType(this, typeName, userType, null);
                    businessType2247.SetIsReturnTypeStub();
                    xamlType = businessType2247;
                }
                break;
            case 236:// Telerik.Data.Core.SortOrder
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2249 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2249.AddEnumValue("Ascending", (object)((global::Telerik.Data.Core.SortOrder.Ascending)));
                    businessType2249.AddEnumValue("Descending", (object)((global::Telerik.Data.Core.SortOrder.Descending)));

                    xamlType = businessType2249;
                }
                break;
            case 237:// Telerik.Data.Core.GroupDescriptorCollection
                {
                    XamlUserType businessType2256 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                    businessType2256.CollectionAdd = VectorAdd_237_GroupDescriptorCollection;
                    businessType2256.SetIsReturnTypeStub();
                    xamlType = businessType2256;
                }
                break;
            case 238:// Telerik.Data.Core.DataDescriptorCollection<Telerik.Data.Core.GroupDescriptorBase>
                {
                    XamlUserType businessType2259 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                    businessType2259.CollectionAdd = VectorAdd_238_DataDescriptorCollection;

                    xamlType = businessType2259;
                }
                break;
            case 239:// System.Collections.ObjectModel.ObservableCollection<Telerik.Data.Core.GroupDescriptorBase>
                {
                    XamlUserType businessType2264 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                    businessType2264.Activator = Activate_239_ObservableCollection;
                    businessType2264.CollectionAdd = VectorAdd_239_ObservableCollection;

                    xamlType = businessType2264;
                }
                break;
            case 240:// System.Collections.ObjectModel.Collection<Telerik.Data.Core.GroupDescriptorBase>
                {
                    XamlUserType businessType2272 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2272.Activator = Activate_240_Collection;
                    businessType2272.CollectionAdd = VectorAdd_240_Collection;

                    xamlType = businessType2272;
                }
                break;
            case 241:// Telerik.Data.Core.GroupDescriptorBase
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.Data.Core.OrderedDescriptor");
                    XamlUserType businessType2276 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2276.AddMemberName("DisplayContent");

                    xamlType = businessType2276;
                }
                break;
            case 242:// Telerik.Data.Core.FilterDescriptorCollection
                {
                    XamlUserType businessType2279 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                    businessType2279.CollectionAdd = VectorAdd_242_FilterDescriptorCollection;
                    businessType2279.SetIsReturnTypeStub();
                    xamlType = businessType2279;
                }
                break;
            case 243:// Telerik.Data.Core.DataDescriptorCollection<Telerik.Data.Core.FilterDescriptorBase>
                {
                    XamlUserType businessType2282 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                    businessType2282.CollectionAdd = VectorAdd_243_DataDescriptorCollection;

                    xamlType = businessType2282;
                }
                break;
            case 244:// System.Collections.ObjectModel.ObservableCollection<Telerik.Data.Core.FilterDescriptorBase>
                {
                    XamlUserType businessType2287 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                    businessType2287.Activator = Activate_244_ObservableCollection;
                    businessType2287.CollectionAdd = VectorAdd_244_ObservableCollection;

                    xamlType = businessType2287;
                }
                break;
            case 245:// System.Collections.ObjectModel.Collection<Telerik.Data.Core.FilterDescriptorBase>
                {
                    XamlUserType businessType2294 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2294.Activator = Activate_245_Collection;
                    businessType2294.CollectionAdd = VectorAdd_245_Collection;

                    xamlType = businessType2294;
                }
                break;
            case 246:// Telerik.Data.Core.FilterDescriptorBase
                {
                    XamlUserType businessType2298 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));

                    xamlType = businessType2298;
                }
                break;
            case 247:// Telerik.Data.Core.AggregateDescriptorCollection
                {
                    XamlUserType businessType2301 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                    businessType2301.CollectionAdd = VectorAdd_247_AggregateDescriptorCollection;
                    businessType2301.SetIsReturnTypeStub();
                    xamlType = businessType2301;
                }
                break;
            case 248:// Telerik.Data.Core.DataDescriptorCollection<Telerik.Data.Core.AggregateDescriptorBase>
                {
                    XamlUserType businessType2304 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                    businessType2304.CollectionAdd = VectorAdd_248_DataDescriptorCollection;

                    xamlType = businessType2304;
                }
                break;
            case 249:// System.Collections.ObjectModel.ObservableCollection<Telerik.Data.Core.AggregateDescriptorBase>
                {
                    XamlUserType businessType2309 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                    businessType2309.Activator = Activate_249_ObservableCollection;
                    businessType2309.CollectionAdd = VectorAdd_249_ObservableCollection;

                    xamlType = businessType2309;
                }
                break;
            case 250:// System.Collections.ObjectModel.Collection<Telerik.Data.Core.AggregateDescriptorBase>
                {
                    XamlUserType businessType2317 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2317.Activator = Activate_250_Collection;
                    businessType2317.CollectionAdd = VectorAdd_250_Collection;

                    xamlType = businessType2317;
                }
                break;
            case 251:// Telerik.Data.Core.AggregateDescriptorBase
                {
                    XamlUserType businessType2321 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));

                    xamlType = businessType2321;
                }
                break;
            case 252:// System.Windows.Input.ICommand
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 253:
                {
                    XamlUserType businessType2326 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2326.SetIsReturnTypeStub();
                    xamlType = businessType2326;
                }
                break;
            case 254:// Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2329 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2329.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility.None)));
                    businessType2329.AddEnumValue("Horizontal", (object)((global::Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility.Horizontal)));
                    businessType2329.AddEnumValue("Vertical", (object)((global::Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility.Vertical)));
                    businessType2329.AddEnumValue("Both", (object)((global::Telerik.UI.Xaml.Controls.Primitives.GridLinesVisibility.Both)));

                    xamlType = businessType2329;
                }
                break;
            case 255:// Telerik.UI.Xaml.Controls.Grid.DataGridUserEditMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2334 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2334.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserEditMode.None)));
                    businessType2334.AddEnumValue("Inline", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserEditMode.Inline)));
                    businessType2334.AddEnumValue("External", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridUserEditMode.External)));

                    xamlType = businessType2334;
                }
                break;
            case 256:
                {
                    XamlUserType businessType2339 = new XamlUserType(this, typeName, userType, null);
                    businessType2339.SetIsReturnTypeStub();
                    xamlType = businessType2339;
                }
                break;
            case 257:
                {
                    XamlUserType businessType2345 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Grid.RadDataGrid>"));
                    businessType2345.SetIsReturnTypeStub();
                    xamlType = businessType2345;
                }
                break;
            case 258:// Telerik.UI.Xaml.Controls.Grid.DataGridRowDetailsMode
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2350 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2350.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridRowDetailsMode.None)));
                    businessType2350.AddEnumValue("Single", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridRowDetailsMode.Single)));

                    xamlType = businessType2350;
                }
                break;
            case 259:// Telerik.UI.Xaml.Controls.Grid.DataGridSelectionUnit
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2353 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2353.AddEnumValue("Row", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionUnit.Row)));
                    businessType2353.AddEnumValue("Cell", (object)((global::Telerik.UI.Xaml.Controls.Grid.DataGridSelectionUnit.Cell)));

                    xamlType = businessType2353;
                }
                break;
            case 260:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.SlopeGeometryDetailsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType2357 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2357.Activator = Activate_260_SlopeGeometryDetailsView;
                    businessType2357.SetIsLocalType();
                    xamlType = businessType2357;
                }
                break;
            case 261:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.SlopeGeometryContentsView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType2369 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2369.Activator = Activate_261_SlopeGeometryContentsView;
                    businessType2369.SetIsLocalType();
                    xamlType = businessType2369;
                }
                break;
            case 262:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.NewSlopeGeometryView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Cydaria.Cobalt.App.Views.UWP.Dialog.PageWithInteractions");
                    XamlUserType businessType2381 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2381.Activator = Activate_262_NewSlopeGeometryView;
                    businessType2381.SetIsLocalType();
                    xamlType = businessType2381;
                }
                break;
            case 263:// Cydaria.Cobalt.App.Views.UWP.ConditionSet.SlopeGeometriesView
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("MvvmCross.Platforms.Uap.Views.MvxWindowsPage");
                    XamlUserType businessType2393 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2393.Activator = Activate_263_SlopeGeometriesView;
                    businessType2393.SetIsLocalType();
                    xamlType = businessType2393;
                }
                break;
            case 264:// Esri.ArcGISRuntime.Symbology.PictureFillSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.FillSymbol");
                    XamlUserType businessType2405 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2405.AddMemberName("Opacity");
                    businessType2405.AddMemberName("Width");
                    businessType2405.AddMemberName("Height");
                    businessType2405.AddMemberName("Angle");
                    businessType2405.AddMemberName("OffsetX");
                    businessType2405.AddMemberName("OffsetY");
                    businessType2405.AddMemberName("ScaleX");
                    businessType2405.AddMemberName("ScaleY");
                    businessType2405.AddMemberName("Uri");
                    businessType2405.SetIsBindable();
                    xamlType = businessType2405;
                }
                break;
            case 265:// Esri.ArcGISRuntime.Symbology.FillSymbol
                {
                    XamlUserType businessType2406 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.Symbol"));
                    businessType2406.AddMemberName("Color");
                    businessType2406.AddMemberName("Outline");

                    xamlType = businessType2406;
                }
                break;
            case 266:
                {
                    XamlUserType businessType2420 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2420.SetIsReturnTypeStub();
                    xamlType = businessType2420;
                }
                break;
            case 267:// Esri.ArcGISRuntime.Symbology.LineSymbol
                {
                    XamlUserType businessType2422 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.Symbol"));
                    businessType2422.AddMemberName("Color");
                    businessType2422.AddMemberName("Width");
                    businessType2422.AddMemberName("AntiAlias");

                    xamlType = businessType2422;
                }
                break;
            case 268:// Esri.ArcGISRuntime.Symbology.PictureMarkerSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    XamlUserType businessType2429 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2429.AddMemberName("Opacity");
                    businessType2429.AddMemberName("Width");
                    businessType2429.AddMemberName("Height");
                    businessType2429.AddMemberName("Uri");
                    businessType2429.SetIsBindable();
                    xamlType = businessType2429;
                }
                break;
            case 269:// Esri.ArcGISRuntime.Symbology.MarkerSymbol
                {
                    XamlUserType businessType2442 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.Symbol"));
                    businessType2442.AddMemberName("Angle");
                    businessType2442.AddMemberName("AngleAlignment");
                    businessType2442.AddMemberName("LeaderOffsetX");
                    businessType2442.AddMemberName("LeaderOffsetY");
                    businessType2442.AddMemberName("OffsetX");
                    businessType2442.AddMemberName("OffsetY");
                    businessType2442.AddMemberName("RotationType");

                    xamlType = businessType2442;
                }
                break;
            case 270:// Esri.ArcGISRuntime.Symbology.SymbolAngleAlignment
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2447 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2447.AddEnumValue("Map", (object)((global::Esri.ArcGISRuntime.Symbology.SymbolAngleAlignment.Map)));
                    businessType2447.AddEnumValue("Screen", (object)((global::Esri.ArcGISRuntime.Symbology.SymbolAngleAlignment.Screen)));

                    xamlType = businessType2447;
                }
                break;
            case 271:// Esri.ArcGISRuntime.Symbology.RotationType
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2449 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2449.AddEnumValue("Arithmetic", (object)((global::Esri.ArcGISRuntime.Symbology.RotationType.Arithmetic)));
                    businessType2449.AddEnumValue("Geographic", (object)((global::Esri.ArcGISRuntime.Symbology.RotationType.Geographic)));

                    xamlType = businessType2449;
                }
                break;
            case 272:// Esri.ArcGISRuntime.Symbology.SimpleFillSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.FillSymbol");
                    XamlUserType businessType2451 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2451.Activator = Activate_272_SimpleFillSymbol;
                    businessType2451.AddMemberName("Style");
                    businessType2451.SetIsBindable();
                    xamlType = businessType2451;
                }
                break;
            case 273:// Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2459 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2459.AddEnumValue("BackwardDiagonal", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.BackwardDiagonal)));
                    businessType2459.AddEnumValue("Cross", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.Cross)));
                    businessType2459.AddEnumValue("DiagonalCross", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.DiagonalCross)));
                    businessType2459.AddEnumValue("ForwardDiagonal", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.ForwardDiagonal)));
                    businessType2459.AddEnumValue("Horizontal", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.Horizontal)));
                    businessType2459.AddEnumValue("Null", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.Null)));
                    businessType2459.AddEnumValue("Solid", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.Solid)));
                    businessType2459.AddEnumValue("Vertical", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleFillSymbolStyle.Vertical)));

                    xamlType = businessType2459;
                }
                break;
            case 274:// Esri.ArcGISRuntime.Symbology.SimpleLineSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.LineSymbol");
                    XamlUserType businessType2468 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2468.Activator = Activate_274_SimpleLineSymbol;
                    businessType2468.AddMemberName("Style");
                    businessType2468.AddMemberName("MarkerPlacement");
                    businessType2468.AddMemberName("MarkerStyle");
                    businessType2468.SetIsBindable();
                    xamlType = businessType2468;
                }
                break;
            case 275:// Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2479 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2479.AddEnumValue("Dash", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.Dash)));
                    businessType2479.AddEnumValue("DashDot", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.DashDot)));
                    businessType2479.AddEnumValue("DashDotDot", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.DashDotDot)));
                    businessType2479.AddEnumValue("Dot", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.Dot)));
                    businessType2479.AddEnumValue("Null", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.Null)));
                    businessType2479.AddEnumValue("Solid", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolStyle.Solid)));

                    xamlType = businessType2479;
                }
                break;
            case 276:// Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerPlacement
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2485 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2485.AddEnumValue("Begin", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerPlacement.Begin)));
                    businessType2485.AddEnumValue("End", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerPlacement.End)));
                    businessType2485.AddEnumValue("BeginAndEnd", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerPlacement.BeginAndEnd)));

                    xamlType = businessType2485;
                }
                break;
            case 277:// Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2488 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2488.AddEnumValue("None", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerStyle.None)));
                    businessType2488.AddEnumValue("Arrow", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleLineSymbolMarkerStyle.Arrow)));

                    xamlType = businessType2488;
                }
                break;
            case 278:// Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    XamlUserType businessType2490 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2490.Activator = Activate_278_SimpleMarkerSymbol;
                    businessType2490.AddMemberName("Outline");
                    businessType2490.AddMemberName("Color");
                    businessType2490.AddMemberName("Size");
                    businessType2490.AddMemberName("Style");
                    businessType2490.SetIsBindable();
                    xamlType = businessType2490;
                }
                break;
            case 279:// Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2501 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2501.AddEnumValue("Circle", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.Circle)));
                    businessType2501.AddEnumValue("Cross", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.Cross)));
                    businessType2501.AddEnumValue("Diamond", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.Diamond)));
                    businessType2501.AddEnumValue("Square", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.Square)));
                    businessType2501.AddEnumValue("Triangle", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.Triangle)));
                    businessType2501.AddEnumValue("X", (object)((global::Esri.ArcGISRuntime.Symbology.SimpleMarkerSymbolStyle.X)));

                    xamlType = businessType2501;
                }
                break;
            case 280:// Esri.ArcGISRuntime.Symbology.TextSymbol
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Esri.ArcGISRuntime.Symbology.MarkerSymbol");
                    XamlUserType businessType2507 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2507.Activator = Activate_280_TextSymbol;
                    businessType2507.AddMemberName("Color");
                    businessType2507.AddMemberName("FontDecoration");
                    businessType2507.AddMemberName("FontFamily");
                    businessType2507.AddMemberName("FontStyle");
                    businessType2507.AddMemberName("FontWeight");
                    businessType2507.AddMemberName("HorizontalAlignment");
                    businessType2507.AddMemberName("Size");
                    businessType2507.AddMemberName("Text");
                    businessType2507.AddMemberName("VerticalAlignment");
                    businessType2507.AddMemberName("HaloColor");
                    businessType2507.AddMemberName("HaloWidth");
                    businessType2507.AddMemberName("OutlineColor");
                    businessType2507.AddMemberName("OutlineWidth");
                    businessType2507.AddMemberName("BackgroundColor");
                    businessType2507.AddMemberName("KerningEnabled");
                    businessType2507.SetIsBindable();
                    xamlType = businessType2507;
                }
                break;
            case 281:// Esri.ArcGISRuntime.Symbology.FontDecoration
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2526 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2526.AddEnumValue("LineThrough", (object)((global::Esri.ArcGISRuntime.Symbology.FontDecoration.LineThrough)));
                    businessType2526.AddEnumValue("None", (object)((global::Esri.ArcGISRuntime.Symbology.FontDecoration.None)));
                    businessType2526.AddEnumValue("Underline", (object)((global::Esri.ArcGISRuntime.Symbology.FontDecoration.Underline)));

                    xamlType = businessType2526;
                }
                break;
            case 282:// Esri.ArcGISRuntime.Symbology.FontStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2529 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2529.AddEnumValue("Italic", (object)((global::Esri.ArcGISRuntime.Symbology.FontStyle.Italic)));
                    businessType2529.AddEnumValue("Normal", (object)((global::Esri.ArcGISRuntime.Symbology.FontStyle.Normal)));
                    businessType2529.AddEnumValue("Oblique", (object)((global::Esri.ArcGISRuntime.Symbology.FontStyle.Oblique)));

                    xamlType = businessType2529;
                }
                break;
            case 283:// Esri.ArcGISRuntime.Symbology.FontWeight
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2532 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2532.AddEnumValue("Bold", (object)((global::Esri.ArcGISRuntime.Symbology.FontWeight.Bold)));
                    businessType2532.AddEnumValue("Normal", (object)((global::Esri.ArcGISRuntime.Symbology.FontWeight.Normal)));

                    xamlType = businessType2532;
                }
                break;
            case 284:// Esri.ArcGISRuntime.Symbology.HorizontalAlignment
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2534 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2534.AddEnumValue("Center", (object)((global::Esri.ArcGISRuntime.Symbology.HorizontalAlignment.Center)));
                    businessType2534.AddEnumValue("Justify", (object)((global::Esri.ArcGISRuntime.Symbology.HorizontalAlignment.Justify)));
                    businessType2534.AddEnumValue("Left", (object)((global::Esri.ArcGISRuntime.Symbology.HorizontalAlignment.Left)));
                    businessType2534.AddEnumValue("Right", (object)((global::Esri.ArcGISRuntime.Symbology.HorizontalAlignment.Right)));

                    xamlType = businessType2534;
                }
                break;
            case 285:// Esri.ArcGISRuntime.Symbology.VerticalAlignment
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2538 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2538.AddEnumValue("Baseline", (object)((global::Esri.ArcGISRuntime.Symbology.VerticalAlignment.Baseline)));
                    businessType2538.AddEnumValue("Bottom", (object)((global::Esri.ArcGISRuntime.Symbology.VerticalAlignment.Bottom)));
                    businessType2538.AddEnumValue("Middle", (object)((global::Esri.ArcGISRuntime.Symbology.VerticalAlignment.Middle)));
                    businessType2538.AddEnumValue("Top", (object)((global::Esri.ArcGISRuntime.Symbology.VerticalAlignment.Top)));

                    xamlType = businessType2538;
                }
                break;
            case 286:// Esri.ArcGISRuntime.UI.Controls.TreeViewNode
                {
                    XamlUserType businessType2540 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType2540.Activator = Activate_286_TreeViewNode;
                    businessType2540.AddMemberName("IsExpanded");
                    businessType2540.AddMemberName("HasUnrealizedChildren");
                    businessType2540.AddMemberName("Content");
                    businessType2540.AddMemberName("Children");
                    businessType2540.AddMemberName("Depth");
                    businessType2540.AddMemberName("HasChildren");
                    businessType2540.AddMemberName("Parent");
                    businessType2540.SetIsBindable();
                    xamlType = businessType2540;
                }
                break;
            case 287:// Esri.ArcGISRuntime.RuntimeCollection<Esri.ArcGISRuntime.UI.Controls.TreeViewNode>
                {
                    XamlUserType businessType2554 = new XamlUserType(this, typeName, userType, null);
                    businessType2554.CollectionAdd = VectorAdd_287_IList;
                    businessType2554.SetIsReturnTypeStub();
                    xamlType = businessType2554;
                }
                break;
            case 288:// Esri.ArcGISRuntime.UI.Controls.TreeNodeCollection
                {
                    XamlUserType businessType2556 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType2556.SetIsBindable();
                    xamlType = businessType2556;
                }
                break;
            case 289:// Telerik.UI.Drawing.D2DBrush
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Drawing.D2DResource");
                    XamlUserType businessType2559 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2559.SetIsBindable();
                    xamlType = businessType2559;
                }
                break;
            case 290:// Telerik.UI.Drawing.D2DTextStyle
                {
                    XamlUserType businessType2566 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType2566.Activator = Activate_290_D2DTextStyle;
                    businessType2566.AddMemberName("Foreground");
                    businessType2566.AddMemberName("FontWeight");
                    businessType2566.AddMemberName("FontSize");
                    businessType2566.AddMemberName("FontLocale");
                    businessType2566.AddMemberName("FontName");
                    businessType2566.AddMemberName("TextAlignment");
                    businessType2566.AddMemberName("FontStyle");
                    businessType2566.SetIsBindable();
                    xamlType = businessType2566;
                }
                break;
            case 291:// Telerik.UI.Drawing.FontWeightName
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2575 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2575.AddEnumValue("Black", (object)((global::Telerik.UI.Drawing.FontWeightName.Black)));
                    businessType2575.AddEnumValue("Bold", (object)((global::Telerik.UI.Drawing.FontWeightName.Bold)));
                    businessType2575.AddEnumValue("ExtraBlack", (object)((global::Telerik.UI.Drawing.FontWeightName.ExtraBlack)));
                    businessType2575.AddEnumValue("ExtraBold", (object)((global::Telerik.UI.Drawing.FontWeightName.ExtraBold)));
                    businessType2575.AddEnumValue("ExtraLight", (object)((global::Telerik.UI.Drawing.FontWeightName.ExtraLight)));
                    businessType2575.AddEnumValue("Light", (object)((global::Telerik.UI.Drawing.FontWeightName.Light)));
                    businessType2575.AddEnumValue("Medium", (object)((global::Telerik.UI.Drawing.FontWeightName.Medium)));
                    businessType2575.AddEnumValue("Normal", (object)((global::Telerik.UI.Drawing.FontWeightName.Normal)));
                    businessType2575.AddEnumValue("SemiBold", (object)((global::Telerik.UI.Drawing.FontWeightName.SemiBold)));
                    businessType2575.AddEnumValue("SemiLight", (object)((global::Telerik.UI.Drawing.FontWeightName.SemiLight)));
                    businessType2575.AddEnumValue("Thin", (object)((global::Telerik.UI.Drawing.FontWeightName.Thin)));

                    xamlType = businessType2575;
                }
                break;
            case 292:// Windows.UI.Xaml.FontWeight
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 293:// Windows.UI.Text.FontStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2618 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2618.AddEnumValue("Normal", (object)((global::Windows.UI.Text.FontStyle.Normal)));
                    businessType2618.AddEnumValue("Oblique", (object)((global::Windows.UI.Text.FontStyle.Oblique)));
                    businessType2618.AddEnumValue("Italic", (object)((global::Windows.UI.Text.FontStyle.Italic)));

                    xamlType = businessType2618;
                }
                break;
            case 294:// Telerik.UI.Drawing.D2DShapeStyle
                {
                    XamlUserType businessType2622 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType2622.Activator = Activate_294_D2DShapeStyle;
                    businessType2622.AddMemberName("StrokeThickness");
                    businessType2622.AddMemberName("Stroke");
                    businessType2622.AddMemberName("Foreground");
                    businessType2622.AddMemberName("Fill");
                    businessType2622.SetIsBindable();
                    xamlType = businessType2622;
                }
                break;
            case 295:// Telerik.UI.Drawing.D2DSolidColorBrush
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Drawing.D2DBrush");
                    XamlUserType businessType2633 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2633.Activator = Activate_295_D2DSolidColorBrush;
                    businessType2633.AddMemberName("Color");
                    businessType2633.SetIsBindable();
                    xamlType = businessType2633;
                }
                break;
            case 296:// System.Double
                {
                    XamlUserType businessType2637 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    businessType2637.SetIsReturnTypeStub();
                    xamlType = businessType2637;
                }
                break;
            case 297:// Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType2646 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2646.Activator = Activate_297_ChartAnnotationLabelDefinition;
                    businessType2646.AddMemberName("Format");
                    businessType2646.AddMemberName("Template");
                    businessType2646.AddMemberName("DefaultVisualStyle");
                    businessType2646.AddMemberName("Location");
                    businessType2646.AddMemberName("HorizontalAlignment");
                    businessType2646.AddMemberName("VerticalAlignment");
                    businessType2646.AddMemberName("HorizontalOffset");
                    businessType2646.AddMemberName("VerticalOffset");
                    businessType2646.SetIsBindable();
                    xamlType = businessType2646;
                }
                break;
            case 298:// Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2654 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2654.AddEnumValue("Left", (object)((global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation.Left)));
                    businessType2654.AddEnumValue("Top", (object)((global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation.Top)));
                    businessType2654.AddEnumValue("Right", (object)((global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation.Right)));
                    businessType2654.AddEnumValue("Bottom", (object)((global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation.Bottom)));
                    businessType2654.AddEnumValue("Inside", (object)((global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation.Inside)));

                    xamlType = businessType2654;
                }
                break;
            case 299:// Windows.UI.Xaml.Controls.IFrameworkElement11
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 300:// Windows.UI.Xaml.Controls.IFrameworkElement7
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 301:// Telerik.UI.Xaml.Controls.Chart.ChartPalette
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType2665 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2665.Activator = Activate_301_ChartPalette;
                    businessType2665.AddMemberName("Name");
                    businessType2665.AddMemberName("FillEntries");
                    businessType2665.AddMemberName("SpecialFillEntries");
                    businessType2665.AddMemberName("StrokeEntries");
                    businessType2665.AddMemberName("SpecialStrokeEntries");
                    businessType2665.SetIsBindable();
                    xamlType = businessType2665;
                }
                break;
            case 302:// Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection
                {
                    XamlUserType businessType2679 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2679.SetContentPropertyName("Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection.Brushes");
                    businessType2679.Activator = Activate_302_PaletteEntryCollection;
                    businessType2679.AddMemberName("Brushes");

                    xamlType = businessType2679;
                }
                break;
            case 303:// System.Collections.Generic.List<object>
                {
                    XamlUserType businessType2683 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2683.CollectionAdd = VectorAdd_303_List;
                    businessType2683.SetIsReturnTypeStub();
                    xamlType = businessType2683;
                }
                break;
            case 304:// Telerik.UI.Xaml.Controls.Data.HexView.AngledHexLayoutDefinition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    XamlUserType businessType2687 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2687.Activator = Activate_304_AngledHexLayoutDefinition;
                    businessType2687.SetIsBindable();
                    xamlType = businessType2687;
                }
                break;
            case 305:// Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase
                {
                    XamlUserType businessType2691 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                    businessType2691.AddMemberName("Orientation");
                    businessType2691.AddMemberName("ItemLength");
                    businessType2691.AddMemberName("ItemsSpacing");
                    businessType2691.AddMemberName("ViewPortExtension");

                    xamlType = businessType2691;
                }
                break;
            case 306:// Telerik.UI.Xaml.Controls.Data.HexView.IHexLayoutDefinition
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 307:// Telerik.UI.Xaml.Controls.Data.HexView.FlatLooseHexLayoutDefinition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    XamlUserType businessType2693 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2693.Activator = Activate_307_FlatLooseHexLayoutDefinition;
                    businessType2693.SetIsBindable();
                    xamlType = businessType2693;
                }
                break;
            case 308:// Telerik.UI.Xaml.Controls.Data.HexView.FlatTightHexLayoutDefinition
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    XamlUserType businessType2695 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2695.Activator = Activate_308_FlatTightHexLayoutDefinition;
                    businessType2695.SetIsBindable();
                    xamlType = businessType2695;
                }
                break;
            case 309:// Telerik.UI.Xaml.Controls.Input.HighlightStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType2697 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2697.Activator = Activate_309_HighlightStyle;
                    businessType2697.AddMemberName("FontFamily");
                    businessType2697.AddMemberName("FontWeight");
                    businessType2697.AddMemberName("FontStyle");
                    businessType2697.AddMemberName("Foreground");
                    businessType2697.AddMemberName("FontSize");
                    businessType2697.SetIsBindable();
                    xamlType = businessType2697;
                }
                break;
            case 310:// Windows.UI.Xaml.Media.FontFamily
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            case 311:// Telerik.UI.Xaml.Controls.Input.FontWeightName
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2734 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2734.AddEnumValue("Black", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Black)));
                    businessType2734.AddEnumValue("Bold", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Bold)));
                    businessType2734.AddEnumValue("ExtraBlack", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.ExtraBlack)));
                    businessType2734.AddEnumValue("ExtraBold", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.ExtraBold)));
                    businessType2734.AddEnumValue("ExtraLight", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.ExtraLight)));
                    businessType2734.AddEnumValue("Light", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Light)));
                    businessType2734.AddEnumValue("Medium", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Medium)));
                    businessType2734.AddEnumValue("Normal", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Normal)));
                    businessType2734.AddEnumValue("SemiBold", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.SemiBold)));
                    businessType2734.AddEnumValue("SemiLight", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.SemiLight)));
                    businessType2734.AddEnumValue("Thin", (object)((global::Telerik.UI.Xaml.Controls.Input.FontWeightName.Thin)));

                    xamlType = businessType2734;
                }
                break;
            case 312:// Telerik.UI.Xaml.Controls.Input.CalendarCellStyle
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.DependencyObject");
                    XamlUserType businessType2777 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2777.Activator = Activate_312_CalendarCellStyle;
                    businessType2777.AddMemberName("ContentStyle");
                    businessType2777.AddMemberName("DecorationStyle");
                    businessType2777.SetIsBindable();
                    xamlType = businessType2777;
                }
                break;
            case 313:// Telerik.UI.Xaml.Controls.Input.CalendarTimeRulerItemStyleSelector
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.StyleSelector");
                    XamlUserType businessType2780 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2780.Activator = Activate_313_CalendarTimeRulerItemStyleSelector;
                    businessType2780.AddMemberName("VerticalLineStyle");
                    businessType2780.AddMemberName("HorizontalLineStyle");
                    businessType2780.AddMemberName("TimeLabelStyle");
                    businessType2780.SetIsBindable();
                    xamlType = businessType2780;
                }
                break;
            case 314:// Telerik.UI.Xaml.Controls.Scheduling.SpecialSlotStyleSelector
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.Controls.StyleSelector");
                    XamlUserType businessType2783 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2783.Activator = Activate_314_SpecialSlotStyleSelector;
                    businessType2783.AddMemberName("DefaultStyle");
                    businessType2783.AddMemberName("ReadOnlyStyle");
                    businessType2783.SetIsBindable();
                    xamlType = businessType2783;
                }
                break;
            case 315:// Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl");
                    XamlUserType businessType2785 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2785.SetContentPropertyName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Items");
                    businessType2785.Activator = Activate_315_RadRadialMenu;
                    businessType2785.AddMemberName("Items");
                    businessType2785.AddMemberName("ShowToolTip");
                    businessType2785.AddMemberName("IsOpen");
                    businessType2785.AddMemberName("StartAngle");
                    businessType2785.AddMemberName("InnerNavigationRadiusFactor");
                    businessType2785.AddMemberName("InnerRadiusFactor");
                    businessType2785.AddMemberName("OuterRadiusFactor");
                    businessType2785.AddMemberName("ContentMenuBackgroundStyle");
                    businessType2785.AddMemberName("NavigationMenuBackgroundStyle");
                    businessType2785.AddMemberName("CommandService");
                    businessType2785.AddMemberName("Commands");
                    businessType2785.AddMemberName("TargetElement");
                    businessType2785.SetIsBindable();
                    xamlType = businessType2785;
                }
                break;
            case 316:// System.Collections.ObjectModel.ObservableCollection<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>
                {
                    XamlUserType businessType2814 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>"));
                    businessType2814.CollectionAdd = VectorAdd_316_ObservableCollection;
                    businessType2814.SetIsReturnTypeStub();
                    xamlType = businessType2814;
                }
                break;
            case 317:// System.Collections.ObjectModel.Collection<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>
                {
                    XamlUserType businessType2819 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2819.Activator = Activate_317_Collection;
                    businessType2819.CollectionAdd = VectorAdd_317_Collection;

                    xamlType = businessType2819;
                }
                break;
            case 318:// Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem
                {
                    XamlUserType businessType2829 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                    businessType2829.SetContentPropertyName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ChildItems");
                    businessType2829.Activator = Activate_318_RadialMenuItem;
                    businessType2829.AddMemberName("ChildItems");
                    businessType2829.AddMemberName("ToolTipContent");
                    businessType2829.AddMemberName("CommandParameter");
                    businessType2829.AddMemberName("IsEnabled");
                    businessType2829.AddMemberName("Command");
                    businessType2829.AddMemberName("ParentItem");
                    businessType2829.AddMemberName("IsSelected");
                    businessType2829.AddMemberName("GroupName");
                    businessType2829.AddMemberName("Selectable");
                    businessType2829.AddMemberName("Deselectable");
                    businessType2829.AddMemberName("Header");
                    businessType2829.AddMemberName("IconContent");
                    businessType2829.AddMemberName("ContentSectorBackground");

                    xamlType = businessType2829;
                }
                break;
            case 319:
                {
                    XamlUserType businessType2851 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));
                    businessType2851.SetIsReturnTypeStub();
                    xamlType = businessType2851;
                }
                break;
            case 320:// Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                {
                    XamlUserType businessType2853 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));

                    xamlType = businessType2853;
                }
                break;
            case 321:// Telerik.UI.Xaml.Controls.Primitives.ServiceBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                {
                    XamlUserType businessType2856 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));

                    xamlType = businessType2856;
                }
                break;
            case 322:// Telerik.UI.Xaml.Controls.Primitives.AttachableObject<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                {
                    XamlUserType businessType2888 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                    businessType2888.AddMemberName("Owner");

                    xamlType = businessType2888;
                }
                break;
            case 323:// Telerik.UI.Xaml.Controls.Primitives.CommandCollection<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                {
                    XamlUserType businessType2895 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                    businessType2895.CollectionAdd = VectorAdd_323_CommandCollection;
                    businessType2895.SetIsReturnTypeStub();
                    xamlType = businessType2895;
                }
                break;
            case 324:// Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                {
                    XamlUserType businessType2907 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                    businessType2907.CollectionAdd = VectorAdd_324_AttachableObjectCollection;

                    xamlType = businessType2907;
                }
                break;
            case 325:// System.Collections.ObjectModel.ObservableCollection<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                {
                    XamlUserType businessType2917 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                    businessType2917.Activator = Activate_325_ObservableCollection;
                    businessType2917.CollectionAdd = VectorAdd_325_ObservableCollection;

                    xamlType = businessType2917;
                }
                break;
            case 326:// System.Collections.ObjectModel.Collection<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                {
                    XamlUserType businessType2928 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    businessType2928.Activator = Activate_326_Collection;
                    businessType2928.CollectionAdd = VectorAdd_326_Collection;

                    xamlType = businessType2928;
                }
                break;
            case 327:// Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                {
                    XamlUserType businessType2932 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));

                    xamlType = businessType2932;
                }
                break;
            case 328:// Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior
                {
                    XamlUserType businessType2963 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>"));
                    businessType2963.Activator = Activate_328_RadialMenuTriggerBehavior;
                    businessType2963.AddMemberName("AttachTriggers");
                    businessType2963.SetIsBindable();
                    xamlType = businessType2963;
                }
                break;
            case 329:// Telerik.UI.Xaml.Controls.Primitives.AttachableObject<Windows.UI.Xaml.FrameworkElement>
                {
                    XamlUserType businessType2985 = new XamlUserType(this, typeName, userType, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                    businessType2985.AddMemberName("Owner");

                    xamlType = businessType2985;
                }
                break;
            case 330:// Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("System.Enum");
                    XamlUserType businessType2989 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2989.AddEnumValue("None", (object)((global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers.None)));
                    businessType2989.AddEnumValue("PointerPressed", (object)((global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers.PointerPressed)));
                    businessType2989.AddEnumValue("PointerOver", (object)((global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers.PointerOver)));
                    businessType2989.AddEnumValue("Focused", (object)((global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers.Focused)));
                    businessType2989.AddEnumValue("PressedOrFocused", (object)((global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers.PressedOrFocused)));

                    xamlType = businessType2989;
                }
                break;
            case 331:// Telerik.UI.Xaml.Controls.Primitives.BusyIndicatorAnimationAdapter
                {
                    global::Windows.UI.Xaml.Markup.IXamlType baseType = GetXamlTypeByName("Windows.UI.Xaml.FrameworkElement");
                    XamlUserType businessType2993 = new XamlUserType(this, typeName, userType, baseType);
                    businessType2993.Activator = Activate_331_BusyIndicatorAnimationAdapter;
                    businessType2993.AddMemberName("Animation");
                    businessType2993.SetIsBindable();
                    xamlType = businessType2993;
                }
                break;
            case 332:// Windows.UI.Xaml.Controls.IFrameworkElement8
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
            }
            return xamlType;
        }
    }
}

#pragma warning restore 1591
