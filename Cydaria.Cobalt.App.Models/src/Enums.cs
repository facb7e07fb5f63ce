namespace Cydaria.Cobalt.App.Models
{
    /// <summary>
    /// Stored by ordinal if persisted or compared as int, so new members go at the end.
    /// </summary>
    public enum ActionType
    {
        Create,
        Edit,
        CreateLocation,
        EditLocation,
        EditLocations,
        EditSetComposition,
        Confirm,
        FormSubmit,
        UpdateInventoryItem,
        EditActivity,
        Created = Create,
        Add = Create,
        AddNew = Create,
        AddOrShow = Create,
        New = Create,
        Checked = Confirm,
        ConfirmationChecked = Confirm,
        SaveAndExit = Edit,
        ConditionSetEditSetComposition = EditSetComposition
    }

    public enum EntityType
    {
        GeotechnicalAsset,
        SlopeGeometry,
        InventoryItem,
        InventorySet,
        ConditionItem,
        ConditionSet,
        Activity,
        Package,
        // Other names the callers use for the members above. ToString() picks one of the names of a
        // value by sorting them; this order makes it the name above (documents store the parent
        // type's name), so check ((EntityType)i).ToString() after any change here.
        Set = ConditionSet,
        Inspection = ConditionItem,
        WorkPlan = InventoryItem,
        CONDITION_SET = ConditionSet,
        Investigation = ConditionItem,
        Asset = GeotechnicalAsset,
        SlopeItem = ConditionItem,
        PACKAGE = GeotechnicalAsset,
        CONDITION_ITEM = ConditionItem,
        Defect = ConditionSet,
        Location = InventorySet,
        Item = InventoryItem,
        GeotechnicalAssets = GeotechnicalAsset,
        INVENTORY_SET = InventorySet,
        InventorySets = InventorySet,
        InventoryItems = InventoryItem,
        INVENTORY_ITEM = InventoryItem,
        Condition = ConditionItem,
        Slope = SlopeGeometry,
        Inventory = InventoryItem
    }
}
