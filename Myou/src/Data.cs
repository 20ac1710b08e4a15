/*
 * Top-level JSON envelope with launch, header and body members; the single launch is wrapped in a
 * one-item list, and any unknown members read back are kept in ExtensionData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Myou
{
    [DataContract]
    public class Data<T> : IExtensibleDataObject
    {
        [DataMember(Name = "launch")]
        public List<Launch> Launches;

        [DataMember(Name = "header")]
        public Header Header;

        [DataMember(Name = "body")]
        public T Body;

        public Data(Launch launch, Header header, T body)
        {
            Launches = new List<Launch> { launch };
            Header = header;
            Body = body;
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
