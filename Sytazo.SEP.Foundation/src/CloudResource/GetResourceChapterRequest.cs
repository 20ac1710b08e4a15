/*
 * Asks the tree endpoint for the chapter tree of one combination of stage, grade, subject and
 * version.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;

namespace Sytazo.SEP.Foundation.CloudResource {
    [Reqeust( CloudResourceApis.GetResourceChapter, ReqeustType.Post,
        ApiPrefix = CloudResourceApis.Prefix )]
    [DataContract]
    public class GetResourceChapterRequest : BasicPostRequest {
        [DataMember( Name = "stage" )]
        public string Stage { get; set; }

        [DataMember( Name = "grade" )]
        public string Grade { get; set; }

        [DataMember( Name = "subject" )]
        public string Subject { get; set; }

        [DataMember( Name = "version" )]
        public string Version { get; set; }


        /// <summary>
        /// Values are stored as given. These DataMember attributes leave EmitDefaultValue at its
        /// default, so a null argument is sent as JSON null rather than left out.
        /// </summary>
        public GetResourceChapterRequest( string stageValue, string gradeValue, string subjectValue, string versionValue ) {
            Stage = stageValue;
            Grade = gradeValue;
            Subject = subjectValue;
            Version = versionValue;
        }
    }
}
