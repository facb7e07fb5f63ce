/*
 * Lightweight location reference holding only its Guid and type string.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Locations
{
    public class LocationTrimmed
    {
        public Guid Id { get; set; }
        public string Type { get; set; }
    }
}
