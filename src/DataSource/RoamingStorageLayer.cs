/*
 * Keeps a text file in both the app's local and roaming folders. Saving writes locally first and
 * then copies the file out. Reading pulls the roaming copy into local when local is missing or
 * older, then reads the text.
 */
using System;
using Windows.Storage;
using System.Threading.Tasks;
using WinRTXamlToolkit.IO.Extensions;

namespace Seven.DataSource
{
  public class RoamingStorageLayer
  {
    /// <summary>
    /// Replaces any existing file in both folders; if the roaming copy throws, the local file
    /// already holds the new content.
    /// </summary>
    public static async Task SaveFile(string fileName, string content)
    {
      StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

      await FileIO.WriteTextAsync(file, content);

      await file.CopyAsync(ApplicationData.Current.RoamingFolder, fileName, NameCollisionOption.ReplaceExisting);
    }

    public static async Task<string> GetFileContents(string fileName)
    {
      string retval = string.Empty;

      StorageFile local = null, roaming = null;
      bool localExists = await ApplicationData.Current.LocalFolder.FileExistsAsync(fileName);

      if (localExists)
        local = await ApplicationData.Current.LocalFolder.GetFileAsync(fileName);

      bool roamingExists = await ApplicationData.Current.RoamingFolder.FileExistsAsync(fileName);

      if (roamingExists)
      {
        roaming = await ApplicationData.Current.RoamingFolder.GetFileAsync(fileName);

        var localTime = DateTimeOffset.MinValue;
        var roamingTime = (await roaming.GetBasicPropertiesAsync()).DateModified;

        if (local != null)
          localTime = (await local.GetBasicPropertiesAsync()).DateModified;

        // Roaming wins when local is missing, or when roaming is newer, whatever its size.
        if (local == null || localTime < roamingTime)
        {
          await roaming.CopyAsync(ApplicationData.Current.LocalFolder, fileName, NameCollisionOption.ReplaceExisting);
          // Reads from the roaming file just copied; when the timestamps are equal the local file
          // is kept instead.
          local = roaming;
        } // if local needs to be updated
      } // if roaming file exists  

      if (local != null)
      {
        var json = await FileIO.ReadTextAsync(local);
        retval = json;
      } // if have local file to use

      // Empty string when the file exists in neither folder.
      return retval;
    }
  }
}
