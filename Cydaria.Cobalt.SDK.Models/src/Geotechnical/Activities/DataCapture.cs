/*
 * Activity subtype that adds a data source Guid and free-text details.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public class DataCapture : Activity
    {
        #region Fields
        public Guid? DataSource { get; set; }

        public string? Details { get; set; }
        #endregion
    }
}
