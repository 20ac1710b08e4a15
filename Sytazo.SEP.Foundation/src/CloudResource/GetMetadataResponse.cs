/*
 * Maps the metadata reply: a category object that holds lists of stages, grades, subjects and
 * versions, each entry a key-value pair.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Sytazo.SEP.Foundation.CloudResource {
    [DataContract]
    public class GetMetadataResponse : BasicResponse {
        [DataMember( Name = "category" )]
        public MetadataInfo Metadata { get; set; }
    }

    [DataContract]
    public class MetadataInfo {
        /// <summary>
        /// These lists stay null when the reply omits them, since no constructor or initializer
        /// supplies defaults.
        /// </summary>
        [DataMember( Name = "stages" )]
        public IList<ResourceStageInfo> Stages { get; set; }

        [DataMember( Name = "grades" )]
        public IList<ResourceGradeInfo> Grades { get; set; }

        [DataMember( Name = "subjects" )]
        public IList<ResourceSubjectInfo> Subjects { get; set; }

        [DataMember( Name = "versions" )]
        public IList<ResourceVersionInfo> Versions { get; set; }
    }
}
