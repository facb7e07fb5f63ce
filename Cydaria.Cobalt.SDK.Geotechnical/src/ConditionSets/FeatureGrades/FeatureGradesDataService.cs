using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.Utilities.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionSets.FeatureGrades
{
    /// <summary>
    /// Data service for reading a list of feature grades
    /// </summary>
    public class FeatureGradesDataService : IFeatureGradesDataService
    {
        /// <summary>
        /// This is the "/geotechnical" root that the feature grades path is appended to.
        /// </summary>
        private readonly string _apiUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate FeatureGradesDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public FeatureGradesDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is concatenated as given, so it should not end with a slash.
            _apiUrl = apiUrl + "/geotechnical";
            _httpService = httpService;
        }

        /// <summary>
        /// Get list of feature grades
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<FeatureGrade>> GetFeatureGradesAsync()
        {
            // The request URL ends with a slash. The whole list comes back in one response, with
            // no paging.
            return await _httpService.GetAsync<IEnumerable<FeatureGrade>>(_apiUrl + "/featuregrades/");
        }
    }
}
