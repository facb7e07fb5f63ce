// Stand-in for the UWP Windows.ApplicationModel.Package: the installed location is the folder the
// running program was started from (where appsettings.json is copied).
using System;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppContext.BaseDirectory);
    }
}
