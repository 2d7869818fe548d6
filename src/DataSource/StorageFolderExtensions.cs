/*
 * Reports whether a folder holds a file by trying to open it; only FileNotFoundException becomes
 * false, and other exceptions propagate.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace Seven.DataSource
{
  public static class StorageFolderExtensions
  {
    public static async Task<bool> FileExistsAsync(this StorageFolder folder, string fileName)
    {
      try
      {
        var item = await folder.GetFileAsync(fileName);
        return true;
      }
      catch (FileNotFoundException)
      {
        return false;
      }
    }
  }
}
