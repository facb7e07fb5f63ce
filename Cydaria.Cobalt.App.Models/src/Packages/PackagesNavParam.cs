/*
 * Optionally names a package to delete by string identifier; the parameterless constructor leaves
 * it null.
 */
namespace Cydaria.Cobalt.App.Models.Packages
{
    public class PackagesNavParam
    {
        public string PackageIdToDelete { get; set; }

        public PackagesNavParam() { }
            
        public PackagesNavParam(string packageIdToDelete)
        {
            PackageIdToDelete = packageIdToDelete;
        }
    }
}
