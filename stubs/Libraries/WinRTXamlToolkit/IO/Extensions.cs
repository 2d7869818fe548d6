// Stand-in for WinRTXamlToolkit's storage extensions (only those the app calls; no FileExistsAsync,
// the app has its own).
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace WinRTXamlToolkit.IO.Extensions
{
    public static class StorageFolderExtensions
    {
        public static Task<bool> ContainsFolderAsync(this StorageFolder folder, string name)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(folder.Path, name)));
        }
    }
}
