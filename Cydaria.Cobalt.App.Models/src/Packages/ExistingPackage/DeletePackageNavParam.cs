/*
 * Carries the package object and, unlike most parameters here, does not inherit BaseNavParam.
 */
namespace Cydaria.Cobalt.App.Models.Packages.ExistingPackage
{
    public class DeletePackageNavParam
    {
        public Package Package { get; set; }
    }
}
