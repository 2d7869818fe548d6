// Stand-in for the Windows Runtime: Windows.ApplicationModel.Package (the app's version and its
// install folder, which is the output folder beside the binary).
using System;
using Windows.Storage;
using Windows.UI.Xaml;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        public PackageId Id { get; } = new PackageId();

        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppContext.BaseDirectory);
    }

    public sealed class PackageId
    {
        internal PackageId() { }

        // The version of the app's own assembly (under the tests the entry assembly is the test host).
        public PackageVersion Version
        {
            get
            {
                global::System.Version v = Application.Current?.GetType().Assembly.GetName().Version ?? new global::System.Version(1, 0, 0, 0);
                return new PackageVersion { Major = (ushort)v.Major, Minor = (ushort)v.Minor, Build = (ushort)Math.Max(v.Build, 0), Revision = (ushort)Math.Max(v.Revision, 0) };
            }
        }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }
}
