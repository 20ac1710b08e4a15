/*
 * Describes a file upload to the resource create endpoint. It extends UploadFileRequest rather
 * than BasicPostRequest, so it declares the token, timestamp, app name and signature fields itself
 * to satisfy ISignatureRequest. Type and range are sent as binary-digit strings, as in
 * GetResourcesRequest.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation.Utilities;

namespace Sytazo.SEP.Foundation.CloudResource {
    [Reqeust( CloudResourceApis.UploadResource, ReqeustType.Post,
        ApiPrefix = CloudResourceApis.Prefix )]
    [DataContract]
    public class UploadResourceRequest : UploadFileRequest, ISignatureRequest {
        [DataMember( Name = "tokenId" )]
        public string TokenId { get; set; }

        [DataMember( Name = "timeStamp" )]
        public string TimeStamp { get; set; }

        [DataMember( Name = "appName" )]
        public string AppName { get; set; }

        [DataMember( Name = "signature" )]
        public string Signature { get; set; }


        [DataMember( Name = "name" )]
        public string Name { get; set; }

        [DataMember( Name = "type" )]
        public string TypeCode {
            // Example: a Type of 2 is sent as "10".
            get { return BinaryUtility.ConvertIntToBinaryString( (int) Type ); }
            private set { Type = (ResourceType) BinaryUtility.ConvertBinaryStringToInt( value ); }
        }

        public ResourceType Type { get; private set; }

        [DataMember( Name = "range" )]
        public string RangeCode {
            get { return BinaryUtility.ConvertIntToBinaryString( (int) Range ); }
            private set { Range = (ResourceRange) BinaryUtility.ConvertBinaryStringToInt( value ); }
        }

        public ResourceRange Range { get; private set; }

        [DataMember( Name = "tree" )]
        public string Chapter { get; set; }


        /// <summary>
        /// Parameterless constructor available only inside this assembly. Type and Range stay at
        /// the enum zero value and are sent as "0".
        /// </summary>
        internal UploadResourceRequest() { }

        /// <summary>
        /// FilePath comes from the base upload class. The token, timestamp, app name and signature
        /// are left for the caller to set.
        /// </summary>
        public UploadResourceRequest( string filePath, string name, ResourceType type, ResourceRange range, string chapter ) {
            FilePath = filePath;
            Name = name;
            Type = type;
            Range = range;
            Chapter = chapter;
        }
    }
}
