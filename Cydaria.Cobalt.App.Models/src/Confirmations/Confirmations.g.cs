namespace Cydaria.Cobalt.App.Models.Confirmations {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Confirmations {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Confirmations() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cydaria.Cobalt.App.Models.Confirmations.Confirmations", typeof(Confirmations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This activity is currently set as the default.
        ///Any new Condition Items or Inventory Items will be created under the activity. Continue to change the default activity?.
        /// </summary>
        public static string ApplyDefaultActivity {
            get {
                return ResourceManager.GetString("ApplyDefaultActivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The total area of the condition locations selected are greater than the area upper limit set.
        ///Do you want to continue?.
        /// </summary>
        public static string AreaBiggerThanLimit {
            get {
                return ResourceManager.GetString("AreaBiggerThanLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected asset is currently too far away from your current location. 
        ///Would you like to open it?.
        /// </summary>
        public static string AssetTooFar {
            get {
                return ResourceManager.GetString("AssetTooFar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will complete the inspection and prevent any user from making any edits.
        ///Are you sure you want to complete the inspection?.
        /// </summary>
        public static string CompleteInspection {
            get {
                return ResourceManager.GetString("CompleteInspection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Condition Item is already assoicate with an existing Set.
        ///Do you want to associate it with the selected Set and remove it from the Set it is already located within?.
        /// </summary>
        public static string ConditionItemMoveFromExistingSet {
            get {
                return ResourceManager.GetString("ConditionItemMoveFromExistingSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching from single location to a set will remove all current location.
        ///Are you sure you want to continue?.
        /// </summary>
        public static string ConditionItemMoveFromExistingSetWarning {
            get {
                return ResourceManager.GetString("ConditionItemMoveFromExistingSetWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save condition. Please enter E7 Activity First?.
        /// </summary>
        public static string ConditionsLackActivity {
            get {
                return ResourceManager.GetString("ConditionsLackActivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some changes have been made. Are you sure you want to close the currently open asset?.
        /// </summary>
        public static string ConfirmCloseAsset {
            get {
                return ResourceManager.GetString("ConfirmCloseAsset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete this?.
        /// </summary>
        public static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are about to delete all saved data and you will need to download this asset again if you wish to view it. 
        ///Are you sure you want to continue?.
        /// </summary>
        public static string ConfirmDeleteDatabase {
            get {
                return ResourceManager.GetString("ConfirmDeleteDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have changes that have not yet been sent to the server. You may need to sync with the server before these changes are effective. 
        ///Are you sure you wish to continue?.
        /// </summary>
        public static string ConfirmDeleteDatabaseWithChanges {
            get {
                return ResourceManager.GetString("ConfirmDeleteDatabaseWithChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you close the currently open asset, the existing saved changes will be lost!; You will still be able to recover your saved changes by clicking &apos;Open Asset&apos; for that particular asset. 
        ///Are you sure you want to continue?.
        /// </summary>
        public static string ConfirmOpenAsset {
            get {
                return ResourceManager.GetString("ConfirmOpenAsset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are changes to be saved. You must perform a sync before leaving.
        ///Are you sure you want to sync now?.
        /// </summary>
        public static string ConfirmSync {
            get {
                return ResourceManager.GetString("ConfirmSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download Successful.
        /// </summary>
        public static string DownloadSuccessful {
            get {
                return ResourceManager.GetString("DownloadSuccessful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In some circumstances, your deleted personal data is stored within the device and you may want to take steps to remove this either before deleting the Subscription or when you are ready.
        ///A separate Force Stop cleanup process occurs automatically if you choose to Force Stop the Subscription, put your device back to factory settings or delete the app.
        ///This will delete all your saved settings, all your Global Activities, all airborne inspection data and purge all data from the db and delete associated document files.
        ///Are you sure you wish to continue?.
        /// </summary>
        public static string GDPRWarning {
            get {
                return ResourceManager.GetString("GDPRWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Inventory Item is already associate with an existing Set.
        ///Do you want to associate it with the selected Set and remove it from the Set it is already located within?.
        /// </summary>
        public static string InventoryItemMoveFromExistingSet {
            get {
                return ResourceManager.GetString("InventoryItemMoveFromExistingSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching from single location to a set will remove all current location.
        ///Are you sure you want to continue?.
        /// </summary>
        public static string InventoryItemMoveFromExistingSetWarning {
            get {
                return ResourceManager.GetString("InventoryItemMoveFromExistingSetWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some changes have been made.
        ///Are you sure you want to lose the changes you have made?.
        /// </summary>
        public static string LoseChanges {
            get {
                return ResourceManager.GetString("LoseChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save Parent Inventory Item without End Location. Please enter End Location.
        /// </summary>
        public static string MissingEndLocation {
            get {
                return ResourceManager.GetString("MissingEndLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save Slope without End Slope point. Please enter End Slope.
        /// </summary>
        public static string MissingEndSlope {
            get {
                return ResourceManager.GetString("MissingEndSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save Condition Item Set without End Location. Please enter End Location.
        /// </summary>
        public static string NoEndLocationConditionItem {
            get {
                return ResourceManager.GetString("NoEndLocationConditionItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save an Inventory Item without End Location. Please enter End Location..
        /// </summary>
        public static string NoEndLocationInventoryItem {
            get {
                return ResourceManager.GetString("NoEndLocationInventoryItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save parent without child Inventory Item End Location. Please enter End Location.
        /// </summary>
        public static string NoEndLocationParentInventoryItem {
            get {
                return ResourceManager.GetString("NoEndLocationParentInventoryItem", resourceCulture);
            }
        }
    }
}
