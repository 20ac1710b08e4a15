/*
 * Asks the metadata endpoint for the categories that match a stage, subject and version, and
 * always sends pversion 1.1 unless it is changed.
 */
using System;
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;

namespace Sytazo.SEP.Foundation.CloudResource
{
    [Reqeust(CloudResourceApis.GetMetadata, ReqeustType.Post, ApiPrefix = CloudResourceApis.Prefix)]
    [DataContract]
    public class GetMetadataRequest : BasicPostRequest, IEquatable<GetMetadataRequest>
    {
        [DataMember(Name = "stage")]
        public string Stage { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }
        
        [DataMember(Name = "pversion")]
        public string RequestVersion { get; set; }

        /// <summary>
        /// The fields start as empty strings rather than null, because Equals and GetHashCode call
        /// methods on them.
        /// </summary>
        public GetMetadataRequest() {
            Stage = string.Empty;
            Subject = string.Empty;
            Version = string.Empty;
            RequestVersion = "1.1";
        }
        
        /// <summary>
        /// Two requests are equal when stage, subject and version match. RequestVersion is ignored,
        /// so requests that differ only in pversion compare equal.
        /// </summary>
        public bool Equals(GetMetadataRequest other) {
            return other.Stage.Equals(Stage) && other.Subject.Equals(Subject) && other.Version.Equals(Version);
        }

        public override bool Equals(object obj) {
            return obj is GetMetadataRequest && Equals((GetMetadataRequest) obj);
        }

        public override int GetHashCode() {
            // Hashes the joined text, so ("ab","c") and ("a","bc") share a hash. This is permitted
            // because Equals still tells the two apart.
            return (Stage + Subject + Version).GetHashCode();
        }
    }
}
