/*
 * Supplies the base request and response shapes. Every BasicPostRequest carries the token,
 * timestamp, app name and signature fields for ISignatureRequest. Every response type here derives
 * from BasicResponse, which reports success only when the status code is OK.
 */
using System;
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;

namespace Sytazo.SEP.Foundation {
    [DataContract]
    public class BasicPostRequest : JsonRequest, ISignatureRequest {
        [DataMember(Name = "tokenId")]
        public string TokenId { get; set; }

        [DataMember(Name = "timeStamp")]
        public string TimeStamp { get; set; }

        [DataMember(Name = "appName")]
        public string AppName { get; set; }

        [DataMember(Name = "signature")]
        public string Signature { get; set; }
    }

    [DataContract]
    public class BasicResponse : JsonResponse {
        [DataMember(Name="statusCode")]
        public ResponseCode StatusCode { get; set; }

        [DataMember(Name="errorMessage")]
        public String ErrorMessage { get; set; }

        /// <summary>
        /// Any status other than OK makes Succeed false, whatever ErrorMessage says.
        /// </summary>
        public override Boolean Succeed {
            get { return StatusCode == ResponseCode.OK; }
        }
    }
}
