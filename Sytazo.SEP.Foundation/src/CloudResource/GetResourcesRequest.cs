/*
 * Builds a paged, filtered query for the resource list endpoint. Type and range are held as enums
 * but are sent as strings of binary digits through BinaryUtility. Paging, keywords and the catalog
 * filters are sent as plain fields.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation.Utilities;

namespace Sytazo.SEP.Foundation.CloudResource {
    [Reqeust( CloudResourceApis.GetResources, ReqeustType.Post,
        ApiPrefix = CloudResourceApis.Prefix )]
    [DataContract]
    public class GetResourcesRequest : BasicPostRequest {
        [DataMember( Name = "type" )]
        public string TypeCode {
            // Example: a Type whose value is 5 is sent as "101". A value of 0 or below is sent as
            // "0".
            get { return BinaryUtility.ConvertIntToBinaryString( (int) Type ); }
            // The private setter lets the serializer fill Type from a string when reading. For
            // example, "101" becomes 5, and any character other than '1' counts as a zero bit.
            private set { Type = (ResourceType) BinaryUtility.ConvertBinaryStringToInt( value ); }
        }

        public ResourceType Type { get; private set; }

        [DataMember( Name = "range" )]
        public string RangeCode {
            get { return BinaryUtility.ConvertIntToBinaryString( (int) Range ); }
            private set { Range = (ResourceRange) BinaryUtility.ConvertBinaryStringToInt( value ); }
        }

        public ResourceRange Range { get; private set; }

        [DataMember( Name = "pageNum" )]
        public int PageNumber { get; set; }

        [DataMember( Name = "pageSize" )]
        public int PageSize { get; set; }

        [DataMember( Name = "keywords" )]
        public string KeyWords { get; set; }

        [DataMember( Name = "stage" )]
        public string Stage { get; set; }

        [DataMember( Name = "grade" )]
        public string Grade { get; set; }

        [DataMember( Name = "subject" )]
        public string Subject { get; set; }

        [DataMember( Name = "version" )]
        public string Version { get; set; }

        [DataMember( Name = "term" )]
        public string Term { get; set; }

        [DataMember( Name = "tree" )]
        public string Chapter { get; set; }

        [DataMember( Name = "soft" )]
        public string Soft { get; set; }

        
        /// <summary>
        /// Page number defaults to 1 and page size to 20. Keywords and the filter strings stay null
        /// until they are set after construction.
        /// </summary>
        public GetResourcesRequest( ResourceType type, ResourceRange range, int pageNumber = 1, int pageSize = 20 ) {
            Type = type;
            Range = range;
            PageNumber = pageNumber;
            PageSize = pageSize;
        }
    }
}
