/*
 * Converts between objects and JSON bytes with DataContractJsonSerializer, using the DataContract
 * and DataMember names of the model types.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Myou.Utils
{
    public static class JsonUtil
    {
        public static byte[] ToJson<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                // The serializer is built for the static type T, so callers pass the full envelope
                // type, such as Data<Body<T>>.
                var serializer = new DataContractJsonSerializer(typeof(T));
                serializer.WriteObject(ms, obj);
                return ms.ToArray();
            }
        }

        public static T ToObject<T>(string jsonString)
        {
            using (var mStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                var dcjs = new DataContractJsonSerializer(typeof(T));
                return (T)dcjs.ReadObject(mStream);
            }
        }
    }
}
