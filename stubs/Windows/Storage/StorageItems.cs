// Stand-in for the Windows Runtime: Windows.Storage files and folders, FileIO, file properties and
// streams over System.IO, and the System.IO interop extensions (System.Runtime.WindowsRuntime).
using System;
using System.Threading.Tasks;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;
using IO = System.IO;

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting = 1 }

    public enum NameCollisionOption { ReplaceExisting = 1 }

    public enum FileAccessMode { ReadWrite = 1 }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// Every method here does its file work before returning an already completed task, whereas
        /// the Windows Runtime runs the same work asynchronously.
        /// </summary>
        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string path = Full(desiredName);
            IO.File.Create(path).Dispose();
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFolder> CreateFolderAsync(string desiredName)
        {
            return Task.FromResult(new StorageFolder(IO.Directory.CreateDirectory(Full(desiredName)).FullName));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = Full(name);
            if (!IO.File.Exists(path))
                return Task.FromException<StorageFile>(new IO.FileNotFoundException("The system cannot find the file specified.", path));
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFolder> GetFolderAsync(string name)
        {
            string path = Full(name);
            if (!IO.Directory.Exists(path))
                return Task.FromException<StorageFolder>(new IO.FileNotFoundException("The system cannot find the file specified.", path));
            return Task.FromResult(new StorageFolder(path));
        }

        // WinRT names use backslashes for sub-paths.
        private string Full(string name)
        {
            return IO.Path.Combine(Path, name.Replace('\\', IO.Path.DirectorySeparatorChar));
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string Name
        {
            get { return IO.Path.GetFileName(Path); }
        }

        public Task<StorageFile> CopyAsync(StorageFolder destinationFolder, string desiredNewName, NameCollisionOption option)
        {
            string path = IO.Path.Combine(destinationFolder.Path, desiredNewName);
            IO.File.Copy(Path, path, true);
            return Task.FromResult(new StorageFile(path));
        }

        public Task<BasicProperties> GetBasicPropertiesAsync()
        {
            return Task.FromResult(new BasicProperties(new DateTimeOffset(IO.File.GetLastWriteTimeUtc(Path))));
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return Task.FromResult<IRandomAccessStream>(new FileRandomAccessStream(new IO.FileStream(Path, IO.FileMode.OpenOrCreate, IO.FileAccess.ReadWrite)));
        }
    }

    public static class FileIO
    {
        public static Task<string> ReadTextAsync(StorageFile file)
        {
            return Task.FromResult(IO.File.ReadAllText(file.Path));
        }

        public static Task WriteTextAsync(StorageFile file, string contents)
        {
            IO.File.WriteAllText(file.Path, contents);
            return Task.CompletedTask;
        }
    }
}

namespace Windows.Storage.FileProperties
{
    public sealed class BasicProperties
    {
        internal BasicProperties(DateTimeOffset dateModified)
        {
            DateModified = dateModified;
        }

        public DateTimeOffset DateModified { get; }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable
    {
    }

    internal sealed class FileRandomAccessStream : IRandomAccessStream
    {
        internal readonly IO.Stream Stream;

        internal FileRandomAccessStream(IO.Stream stream)
        {
            Stream = stream;
        }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForReadAsync(this global::Windows.Storage.StorageFile windowsRuntimeFile)
        {
            return Task.FromResult<Stream>(File.OpenRead(windowsRuntimeFile.Path));
        }
    }

    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForWrite(this global::Windows.Storage.Streams.IRandomAccessStream windowsRuntimeStream)
        {
            return ((global::Windows.Storage.Streams.FileRandomAccessStream)windowsRuntimeStream).Stream;
        }
    }
}
