namespace Cydaria.Cobalt.App.Models
{
    /// <summary>
    /// Member names may be used as group keys; renaming one changes the key it maps to.
    /// </summary>
    public enum GeotechnicalPicklistGroup
    {
        AccessConstraintReasons,
        ActivityTypes,
        AssetTypes,
        CarriagewaySides,
        CausalHazards,
        Classes,
        ConditionItemTypes,
        ConstructionDateSourceQualities,
        ConstructionDateSources,
        DataSources,
        DecommissionDateSourceQualities,
        DecommissionDateSources,
        DecommissionReasons,
        DefectTriggers,
        DrainagePositions,
        DrainageTypes,
        Geologies,
        GeologyMaterialInformationSources,
        Grades,
        Indexes,
        InspectionMethods,
        InspectionReturnPeriods,
        InspectionTypes,
        InventoryItemTypes,
        MonitoringMethods,
        NonRoutineMaintenanceRequirementFrequencies,
        NonRoutineMaintenanceRequirementFrequencyUnits,
        NonRoutineMaintenanceRequirementTypes,
        ReviewRequiredOptions,
        SHWFillClasses,
        SgmTypes,
        SgmVerticalExtents,
        SlopeGeometryTypes,
        Statuses,
        VegetationDensities,
        VegetationHeights,
        WeatherTypes
    }

    /// <summary>
    /// Declared in lifecycle order, so ordinal comparisons follow download, open, close, upload;
    /// reordering breaks them.
    /// </summary>
    public enum InspectionStatus
    {
        Downloaded,
        Open,
        Closed,
        Uploaded
    }

    /// <summary>
    /// None is the default value of the enum, so an unset field means no selection.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }
}
