using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionSets.FeatureGrades
{
    /// <summary>
    /// Read-only source of feature grades, with no identifier, paging or filter arguments.
    /// </summary>
    public interface IFeatureGradesDataService
    {
        /// <summary>
        /// Gets all the available feature grades on the server
        /// </summary>
        /// <returns>An awaitable task returning an <see cref="IEnumerable{FeatureGrade}"/></returns>
        Task<IEnumerable<FeatureGrade>> GetFeatureGradesAsync();
    }
}
