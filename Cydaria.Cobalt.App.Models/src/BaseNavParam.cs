/*
 * Base navigation parameter whose only data is the package Guid, inherited by most other
 * parameters.
 */
using NetTopologySuite.Geometries;
using System;

namespace Cydaria.Cobalt.App.Models
{
    public class BaseNavParam
    {
        public Guid PackageId { get; set; }
    }
}
