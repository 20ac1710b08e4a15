/*
 * Maps one page of the resource list reply: the totals, the page size and the items. Each item has
 * an id, name, thumbnail, size and mime field, plus a binary-string type code that is decoded into
 * ResourceType.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sytazo.SEP.Foundation.Utilities;


namespace Sytazo.SEP.Foundation.CloudResource {
    [DataContract]
    public class GetResourcesResponse : BasicResponse {
        [DataMember( Name = "page" )]
        public ResourceCollection Resources { get; set; }
    }


    [DataContract]
    public class ResourceCollection {
        [DataMember( Name = "totalCount" )]
        public long TotalCount { get; set; }

        [DataMember( Name = "totalPages" )]
        public long TotalPages { get; set; }

        [DataMember( Name = "pageSize" )]
        public long PageSize { get; set; }

        /// <summary>
        /// A reply without a result field leaves this list null after deserialization, because the
        /// serializer does not run the constructor default below.
        /// </summary>
        [DataMember( Name = "result" )]
        public List<ResourceItem> Items { get; set; }


        /// <summary>
        /// This empty list applies only to collections built in code.
        /// </summary>
        public ResourceCollection() {
            Items = new List<ResourceItem>();
        }
    }

    [DataContract]
    public class ResourceItem {
        [DataMember( Name = "resourceId" )]
        public string Id { get; set; }

        [DataMember( Name = "name" )]
        public string Name { get; set; }

        public ResourceType Type { get; private set; }

        /// <summary>
        /// Read from JSON as a string of binary digits, so "110" sets Type to the enum value 6.
        /// Writing converts back the same way.
        /// </summary>
        [DataMember( Name = "type" )]
        public string TypeCode {
            get { return BinaryUtility.ConvertIntToBinaryString( (int) Type ); }
            private set { Type = (ResourceType) BinaryUtility.ConvertBinaryStringToInt( value ); }
        }

        [DataMember( Name = "iconUrl" )]
        public string ThumbnailUrl { get; set; }

        [DataMember( Name = "fileSize" )]
        public long Size { get; set; }

        /// <summary>
        /// Filled from the mime field, so it holds whatever that field carries.
        /// </summary>
        [DataMember( Name = "mime" )]
        public string Extension { get; set; }
    }
}
