// Stand-in for the Windows Runtime: Windows.Storage.ApplicationData. Settings are kept type-tagged in
// JSON files and folders are real directories, all under the data root: the environment variable
// SEVEN_DATA_ROOT, else <LocalApplicationData>/Seven.
using System;
using System.Collections.Generic;
using System.Globalization;
using IO = System.IO;
using Json = System.Text.Json.JsonSerializer;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        private static ApplicationData current;
        private readonly string root;

        private ApplicationData(string root)
        {
            this.root = root;
            LocalFolder = Folder("LocalState");
            RoamingFolder = Folder("RoamingState");
            LocalSettings = new ApplicationDataContainer(IO.Path.Combine(Folder("Settings").Path, "local.json"));
            // Roaming settings and the roaming folder are plain local files here. Nothing is
            // synchronized between devices as it would be on the platform.
            RoamingSettings = new ApplicationDataContainer(IO.Path.Combine(Folder("Settings").Path, "roaming.json"));
        }

        // A new data root (another test) gets its own settings and folders.
        public static ApplicationData Current
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("SEVEN_DATA_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seven");
                ApplicationData data = current;
                return data != null && data.root == root ? data : current = new ApplicationData(root);
            }
        }

        public StorageFolder LocalFolder { get; }
        public StorageFolder RoamingFolder { get; }
        public ApplicationDataContainer LocalSettings { get; }
        public ApplicationDataContainer RoamingSettings { get; }

        private StorageFolder Folder(string name)
        {
            return new StorageFolder(IO.Directory.CreateDirectory(IO.Path.Combine(root, name)).FullName);
        }
    }

    public sealed class ApplicationDataContainer
    {
        internal ApplicationDataContainer(string file)
        {
            Values = new ApplicationDataContainerSettings(file);
        }

        public ApplicationDataContainerSettings Values { get; }
    }

    // Each value is stored as [CLR type name, invariant text], so it reads back as the same type.
    public sealed class ApplicationDataContainerSettings
    {
        private readonly string file;
        private Dictionary<string, string[]> values;

        internal ApplicationDataContainerSettings(string file)
        {
            this.file = file;
        }

        public object this[string key]
        {
            get
            {
                lock (this)
                {
                    string[] v;
                    return Load().TryGetValue(key, out v) ? Parse(v[0], v[1]) : null;
                }
            }
            // Accepts a value of any type, whereas the platform rejects types it cannot store. A
            // type that Convert.ChangeType cannot build from text, such as Guid or DateTimeOffset,
            // is written here but throws when read back.
            set
            {
                lock (this)
                {
                    if (value == null)
                        Load().Remove(key);
                    else
                        Load()[key] = new[] { value.GetType().FullName, value is TimeSpan ? ((TimeSpan)value).ToString("c") : Convert.ToString(value, CultureInfo.InvariantCulture) };
                    IO.File.WriteAllText(file, Json.Serialize(values));
                }
            }
        }

        private Dictionary<string, string[]> Load()
        {
            return values ?? (values = IO.File.Exists(file) ? Json.Deserialize<Dictionary<string, string[]>>(IO.File.ReadAllText(file)) : new Dictionary<string, string[]>());
        }

        private static object Parse(string type, string text)
        {
            if (type == typeof(TimeSpan).FullName)
                return TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture);
            return Convert.ChangeType(text, Type.GetType(type), CultureInfo.InvariantCulture);
        }
    }
}
