/*
 * Contract for feature grades: downloading them, listing all of them, bulk adding, and finding one
 * by the pair of class id and location index id.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.FeatureGrades
{
    public interface IFeatureGradesService
    {
        Task<IEnumerable<FeatureGrade>> DownloadFeatureGradesAsync();
        Task<FeatureGrade> GetFeatureGrade(Guid classId, Guid locationIndexId);
        Task<IEnumerable<FeatureGrade>> GetFeatureGrades();
        Task AddFeatureGradesAsync(IEnumerable<FeatureGrade> featureGrades);
    }
}
