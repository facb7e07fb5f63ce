namespace Cydaria.Cobalt.Utilities.Http.Models
{
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Primitives;

    /// <summary>
    /// Inherited dictionary for managing how a string value is stored inside the dictionary.
    /// </summary>
    public interface IParameterDictionary : IDictionary<string, StringValues>
    {
        /// <summary>
        /// Gets or sets the associated value based on the given key.
        /// </summary>
        /// <param name="key">The key used to assign/access the value.</param>
        /// <returns>The value associated with the provided key.</returns>
        new StringValues this[string key] { get; set; }
    }
}
