// Stand-in for WinRTXamlToolkit's JSON serialization, over the BCL's DataContractJsonSerializer.
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace WinRTXamlToolkit.IO.Serialization
{
    public static class JsonSerialization
    {
        public static string SerializeAsJson<T>(this T graph)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, graph);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T LoadFromJsonString<T>(string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }
    }
}
