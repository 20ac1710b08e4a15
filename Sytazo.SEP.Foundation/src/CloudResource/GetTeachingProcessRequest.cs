/*
 * Requests the teaching process list. It carries only the shared token and signature fields plus a
 * pversion that the constructor sets to 1.1.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;

namespace Sytazo.SEP.Foundation.CloudResource {
    [Reqeust( CloudResourceApis.GetTeachingProcess, ReqeustType.Post,
        ApiPrefix = CloudResourceApis.Prefix )]
    [DataContract]
    public class GetTeachingProcessRequest : BasicPostRequest {
        [DataMember( Name = "pversion" )]
        public string RequestVersion { get; set; }

        public GetTeachingProcessRequest() {
            RequestVersion = "1.1";
        }
    }
}
