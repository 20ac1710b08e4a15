/*
 * Describes a POST download of one resource, identified by its id and a numeric type code.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;

namespace Sytazo.SEP.Foundation.CloudResource {
    [Reqeust( CloudResourceApis.DownloadResource, ReqeustType.Post,
        ApiPrefix = CloudResourceApis.Prefix )]
    [DataContract]
    public class DownloadResourceRequest : DownloadFileRequest {
        [DataMember( Name = "resourceId" )]
        public string Id { get; set; }

        /// <summary>
        /// Typed view over TypeCode. Only the integer is serialized, as the JSON field type, so
        /// setting either property changes both.
        /// </summary>
        public ResourceType Type {
            get { return (ResourceType) TypeCode; }
            set { TypeCode = (int) value; }
        }

        [DataMember( Name = "type" )]
        public int TypeCode { get; set; }


        /// <summary>
        /// Parameterless constructor available only inside this assembly; Id stays null and
        /// TypeCode stays 0.
        /// </summary>
        internal DownloadResourceRequest() { }

        public DownloadResourceRequest( string resourceId, ResourceType type ) {
            Id = resourceId;
            Type = type;
        }
    }
}
