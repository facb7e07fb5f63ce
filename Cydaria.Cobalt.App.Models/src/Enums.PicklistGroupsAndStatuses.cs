/*
 * Declares a picklist group enum, an inspection status with many alias names, and a three-way
 * selection mode. GeotechnicalPicklistGroup and SelectionMode number members by position from 0.
 * InspectionStatus has four real values and maps every other name onto one of them.
 */
namespace Cydaria.Cobalt.App.Models
{
    /// <summary>
    /// Singular, plural and upper-case spellings such as ActivityTypes, InspectionType and
    /// INVENTORY_ITEMS_TYPES are distinct members, not aliases; reordering renumbers every later
    /// one.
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
        WeatherTypes,
        AccessConstraintReason,
        CarriagewaySide,
        ConditionItemsTypes,
        ConditionSetLocationClass,
        ConditionSetLocationIndex,
        ConditionSetLocationStatus,
        ConstructionDateQuality,
        ConstructionDateSource,
        ConstructionDateSourceQuality,
        DataCaptureDataSource,
        DecommissionDateQuality,
        DecommissionDateSource,
        DecommissionDateSourceQuality,
        DecommissionReason,
        DrainagePosition,
        DrainageType,
        GeologyMaterial,
        INVENTORY_ITEMS_TYPES,
        InSituGeology,
        InformationSource,
        InspectionMethod,
        InspectionReturnPeriod,
        InspectionType,
        InventorySetStatus,
        MonitoringMethod,
        NrmrFrequency,
        NrmrFrequencyUnit,
        NrmrType,
        RISConditionGrades,
        Review,
        ReviewRequired,
        ReviewRequiresValues,
        SgmType,
        ShwFillClass,
        SlopeGeometryReviewRequired,
        SlopeTypes,
        TYPE,
        Vegetation,
        VegetationHeight,
        VerticalExtent,
        Weather
    }

    /// <summary>
    /// Downloaded is 0, Open 1, Closed 2, Uploaded 3. Aliases share a value, so a switch cannot
    /// label both Open and InProgress, and Enum.Parse of "SYNCED" equals Uploaded.
    /// </summary>
    public enum InspectionStatus
    {
        Downloaded,
        Open,
        Closed,
        Uploaded,
        /// <summary>
        /// A member added without a value takes the previous value plus one; placed after Inspected
        /// it would be 2, equal to Closed.
        /// </summary>
        InProgress = Open,
        Inspecting = Open,
        Active = Open,
        Started = Open,
        IN_PROGRESS = Open,
        Awaiting = Open,
        Inspected = Open,
        AVAILABLE = Open,
        Finished = Closed,
        Complete = Closed,
        NOT_DOWNLOADED = Downloaded,
        SYNCED = Uploaded
    }

    /// <summary>
    /// None is 0, so it is the value of an unset SelectionMode field.
    /// </summary>
    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }
}
