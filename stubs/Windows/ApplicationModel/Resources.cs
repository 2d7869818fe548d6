// Stand-in for the Windows Runtime: Windows.ApplicationModel.Resources.ResourceLoader, reading
// Strings/en-US/Resources.resw beside the app; a missing key gives "".
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Resources
{
    public sealed class ResourceLoader
    {
        private static readonly Lazy<Dictionary<string, string>> strings = new Lazy<Dictionary<string, string>>(Load);

        public string GetString(string resource)
        {
            string value;
            return strings.Value.TryGetValue(resource, out value) ? value : "";
        }

        private static Dictionary<string, string> Load()
        {
            var map = new Dictionary<string, string>();
            // Always reads the en-US file, whatever the language, whereas the platform's loader
            // picks the strings for the current language.
            string path = Path.Combine(AppContext.BaseDirectory, "Strings", "en-US", "Resources.resw");
            if (File.Exists(path))
                foreach (XElement data in XDocument.Load(path).Root.Elements("data"))
                    map[(string)data.Attribute("name")] = (string)data.Element("value") ?? "";
            return map;
        }
    }
}
