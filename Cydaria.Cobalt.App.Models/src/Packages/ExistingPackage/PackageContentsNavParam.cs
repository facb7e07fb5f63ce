/*
 * Adds nothing to BaseNavParam, so the package Guid is its only data.
 */
namespace Cydaria.Cobalt.App.Models.Packages.ExistingPackage
{
    public class PackageContentsNavParam : BaseNavParam { }
}
