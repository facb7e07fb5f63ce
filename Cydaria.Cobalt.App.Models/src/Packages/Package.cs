/*
 * Package record whose Id is marked as the key and defaults to a freshly generated Guid for every
 * new instance.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Packages
{
    public class Package
    {
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Title { get; set; }
        public string Comments { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime InitialDownload { get; set; }
        public string Extents { get; set; }
    }
}
