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
        Confirm
    }

    public enum EntityType
    {
        GeotechnicalAsset,
        SlopeGeometry,
        InventoryItem,
        InventorySet,
        ConditionItem,
        ConditionSet,
        Activity
    }
}
