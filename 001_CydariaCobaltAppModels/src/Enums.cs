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
        WorkPlan,
        Investigation,
        // Other names the callers use for the members above. This order keeps ToString() of each
        // value at the name above it (documents store the parent type's name), so keep it.
        Item = InventoryItem,
        Slope = SlopeGeometry,
        INVENTORY_ITEM = InventoryItem,
        Asset = GeotechnicalAsset,
        Inventory = InventoryItem,
        INVENTORY_SET = InventorySet,
        GeotechnicalAssets = GeotechnicalAsset,
        CONDITION_SET = ConditionSet,
        Location = InventorySet,
        PACKAGE = Package,
        CONDITION_ITEM = ConditionItem,
        Condition = ConditionItem,
        Defect = ConditionSet,
        Set = ConditionSet,
        SlopeItem = ConditionItem,
        Inspection = ConditionItem,
        InventoryItems = InventoryItem,
        InventorySets = InventorySet
    }
}
