/*
 * Serializes and deserializes objects to and from UTF-8 JSON byte arrays with
 * DataContractJsonSerializer, creating a new serializer on every call. For DataContract types,
 * only members marked DataMember take part.
 */
using System.IO;
using System.Runtime.Serialization.Json;

namespace Sytazo.SEP.Foundation.Utilities {
    public class JsonUtility {
        public static byte[] Serialize<T>( T obj ) {
            using ( MemoryStream ms = new MemoryStream() ) {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer( typeof(T) );
                serializer.WriteObject( ms, obj );
                return ms.ToArray();
            }
        }

        public static T Deserialize<T>( byte[] data ) {
            using ( MemoryStream mem = new MemoryStream( data ) ) {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer( typeof(T) );
                // Malformed JSON makes ReadObject throw, and LoginCache catches that to fall back
                // to empty values.
                return (T) serializer.ReadObject( mem );
            }
        }
    }
}
