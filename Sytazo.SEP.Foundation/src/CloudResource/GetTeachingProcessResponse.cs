/*
 * Maps the teaching process reply into a list of items. Each item pairs a stage, grade, subject,
 * version and chapter key-value entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Sytazo.SEP.Foundation.CloudResource {
    [DataContract]
    public class GetTeachingProcessResponse : BasicResponse {
        [DataMember( Name = "process" )]
        public IList<TeachingProcessItem> Items { get; set; }


        public GetTeachingProcessResponse() {
            Items = new List<TeachingProcessItem>();
        }
    }


    [DataContract]
    public class TeachingProcessItem {
        [DataMember( Name = "stage" )]
        public ResourceStageInfo Stage { get; set; }

        [DataMember( Name = "grade" )]
        public ResourceGradeInfo Grade { get; set; }

        [DataMember( Name = "subject" )]
        public ResourceSubjectInfo Subject { get; set; }

        [DataMember( Name = "version" )]
        public ResourceVersionInfo Version { get; set; }

        [DataMember( Name = "tree" )]
        public ResourceChapterInfo Chapter { get; set; }


        /// <summary>
        /// Joins the version, stage, grade and subject names in that order with no separator, and
        /// leaves the chapter out. All four parts must be non-null.
        /// </summary>
        public override string ToString() {
            return Version.Name + Stage.Name + Grade.Name + Subject.Name;
        }

        /// <summary>
        /// The hash follows the ToString text, so items with the same four names hash alike
        /// whatever their chapter or value fields hold.
        /// </summary>
        public override int GetHashCode() {
            return ToString().GetHashCode();
        }
    }
}
