/*
 * Query parameters whose indexer returns StringValues.Empty for a missing key instead of throwing
 * KeyNotFoundException.
 */
using Microsoft.Extensions.Primitives;
using System.Collections.Generic;

namespace Cydaria.Cobalt.Utilities.Http.Models
{
    public class ParameterDictionary : Dictionary<string, StringValues>, IParameterDictionary
    {
        /// <summary>
        /// Declared with new, so the lenient getter applies only when the object is used as a
        /// ParameterDictionary.
        /// </summary>
        public new StringValues this[string key]
        {
            get => TryGetValue(key, out var result) ? result : StringValues.Empty;
            set => base[key] = value;
        }
    }
}
