using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Picklists;

namespace Cydaria.Cobalt.SDK.Geotechnical.Picklists
{
    /// <summary>
    /// Represents a service that manages the retrieval of picklists and picklist groups.
    /// </summary>
    public interface IPicklistsDataService
    {
        /// <summary>
        /// Returns all picklist groups.
        /// </summary>
        /// <returns>A collection of picklist groups.</returns>
        Task<IEnumerable<PicklistGroup>> GetPicklistGroupsAsync();

        /// <summary>
        /// Gets a picklist group  by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="PicklistGroup"/>.</returns>
        Task<PicklistGroup> GetPicklistGroupAsync(Guid id);

        /// <summary>
        /// Gets all the picklists.
        /// </summary>
        /// <returns>The available picklists.</returns>
        Task<IEnumerable<Picklist>> GetPicklistsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetPicklistAsync(Guid id);

        /// <summary>
        /// Gets all the access constraint reasons.
        /// </summary>
        /// <returns>The available access constraint reasons.</returns>
        Task<IEnumerable<Picklist>> GetAccessConstraintReasonsAsync();

        /// <summary>
        /// Gets <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetAccessConstraintReasonAsync(Guid id);

        /// <summary>
        /// Gets all the archive reasons.
        /// </summary>
        /// <returns>The available archive reasons.</returns>
        Task<IEnumerable<Picklist>> GetArchiveReasonsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetArchiveReasonAsync(Guid id);

        /// <summary>
        /// Gets all the asset types.
        /// </summary>
        /// <returns>The available asset types.</returns>
        Task<IEnumerable<Picklist>> GetAssetTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetAssetTypeAsync(Guid id);

        /// <summary>
        /// Gets all the carriageway sides.
        /// </summary>
        /// <returns>The available carriageway sides.</returns>
        Task<IEnumerable<Picklist>> GetCarriagewaySidesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetCarriagewaySideAsync(Guid id);

        /// <summary>
        /// Gets all the casual hazards.
        /// </summary>
        /// <returns>The available casual hazards.</returns>
        Task<IEnumerable<Picklist>> GetCasualHazardsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetCasualHazardAsync(Guid id);

        /// <summary>
        /// Gets all the structural classes.
        /// </summary>
        /// <returns>The available structural classes.</returns>
        Task<IEnumerable<Picklist>> GetClassesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetClassAsync(Guid id);

        /// <summary>
        /// Gets all the condition item types.
        /// </summary>
        /// <returns>The available condition item types.</returns>
        Task<IEnumerable<Picklist>> GetConditionItemTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetConditionItemTypeAsync(Guid id);

        /// <summary>
        /// Gets all the construction date source qualities.
        /// </summary>
        /// <returns>The available construction date source qualities.</returns>
        Task<IEnumerable<Picklist>> GetConstructionDateSourceQualitiesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetConstructionDateSourceQualityAsync(Guid id);

        /// <summary>
        /// Gets all the construction date sources.
        /// </summary>
        /// <returns>The available construction date sources.</returns>
        Task<IEnumerable<Picklist>> GetConstructionDateSourcesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetConstructionDateSourceAsync(Guid id);

        /// <summary>
        /// Gets all the decommission reasons.
        /// </summary>
        /// <returns>The available decommission reasons.</returns>
        Task<IEnumerable<Picklist>> GetDecommissionReasonsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDecommissionReasonAsync(Guid id);

        /// <summary>
        /// Gets all the decommission date sources qualities.
        /// </summary>
        /// <returns>The available decommission date source qualities.</returns>
        Task<IEnumerable<Picklist>> GetDecommissionDateSourceQualitiesAsync();

        /// <summary>
        /// Gets <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDecommissionDateSourceQualityAsync(Guid id);

        /// <summary>
        /// Gets all the decommission date sources.
        /// </summary>
        /// <returns>The available decommission date sources.</returns>
        Task<IEnumerable<Picklist>> GetDecommissionDateSourcesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDecommissionDateSourceAsync(Guid id);

        /// <summary>
        /// Gets all the defect triggers.
        /// </summary>
        /// <returns>The available defect triggers.</returns>
        Task<IEnumerable<Picklist>> GetDefectTriggersAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDefectTriggerAsync(Guid id);

        /// <summary>
        /// Gets all the drainage positions.
        /// </summary>
        /// <returns>The available drainage positions.</returns>
        Task<IEnumerable<Picklist>> GetDrainagePositionsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDrainagePositionAsync(Guid id);

        /// <summary>
        /// Gets all the drainage types.
        /// </summary>
        /// <returns>The available drainage types.</returns>
        Task<IEnumerable<Picklist>> GetDrainageTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetDrainageTypeAsync(Guid id);

        /// <summary>
        /// Gets all the geologies.
        /// </summary>
        /// <returns>The available geologies.</returns>
        Task<IEnumerable<Picklist>> GetGeologiesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetGeologyAsync(Guid id);

        /// <summary>
        /// Gets all the geology material information sources.
        /// </summary>
        /// <returns>The available geology material information sources.</returns>
        Task<IEnumerable<Picklist>> GetGeologyMaterialInformationSourcesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetGeologyMaterialInformationSourceAsync(Guid id);

        /// <summary>
        /// Gets all the indexes.
        /// </summary>
        /// <returns>The available indexes.</returns>
        Task<IEnumerable<Picklist>> GetIndexesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetIndexAsync(Guid id);

        /// <summary>
        /// Gets all the inspection return periods.
        /// </summary>
        /// <returns>The available inspection return periods.</returns>
        Task<IEnumerable<Picklist>> GetInspectionReturnPeriodsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetInspectionReturnPeriodAsync(Guid id);

        /// <summary>
        /// Gets all the inventory item types.
        /// </summary>
        /// <returns>The available inventory item types.</returns>
        Task<IEnumerable<Picklist>> GetInventoryItemTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetInventoryItemTypeAsync(Guid id);

        /// <summary>
        /// Gets all the review required options.
        /// </summary>
        /// <returns>The available review required options.</returns>
        Task<IEnumerable<Picklist>> GetReviewRequiredOptionsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetReviewRequiredOptionAsync(Guid id);

        /// <summary>
        /// Gets all the sgm types.
        /// </summary>
        /// <returns>The available sgm types.</returns>
        Task<IEnumerable<Picklist>> GetSgmTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetSgmTypeAsync(Guid id);

        /// <summary>
        /// Gets all the sgm vertical extents.
        /// </summary>
        /// <returns>The available sgm vertical extents.</returns>
        Task<IEnumerable<Picklist>> GetSgmVerticalExtentsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetSgmVerticalExtentAsync(Guid id);

        /// <summary>
        /// Gets all the shw fill classes.
        /// </summary>
        /// <returns>The available shw fill classes.</returns>
        Task<IEnumerable<Picklist>> GetSHWFillClassesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetSHWFillClassAsync(Guid id);

        /// <summary>
        /// Gets all the statuses.
        /// </summary>
        /// <returns>The available statuses.</returns>
        Task<IEnumerable<Picklist>> GetStatuses();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetStatusAsync(Guid id);

        /// <summary>
        /// Gets all the vegetation desnities.
        /// </summary>
        /// <returns>The available vegetation desnities.</returns>
        Task<IEnumerable<Picklist>> GetVegetationDensitiesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetVegetationDensityAsync(Guid id);

        /// <summary>
        /// Gets all the vegetation heights.
        /// </summary>
        /// <returns>The available vegetation heights.</returns>
        Task<IEnumerable<Picklist>> GetVegetationHeightsAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetVegetationHeightAsync(Guid id);

        /// <summary>
        /// Gets all the weather types.
        /// </summary>
        /// <returns>The available weather types.</returns>
        Task<IEnumerable<Picklist>> GetWeatherTypesAsync();

        /// <summary>
        /// Gets a <see cref="Picklist"/> by its identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>A <see cref="Picklist"/>.</returns>
        Task<Picklist> GetWeatherTypeAsync(Guid id);
    }
}
