/*
 * Defines one key-value shape, mapped from the JSON fields key and value. The stage, grade,
 * subject, version and chapter info types inherit it unchanged, which gives each kind of field its
 * own type.
 */
using System.Runtime.Serialization;

namespace Sytazo.SEP.Foundation.CloudResource {
    [DataContract]
    public class ResourceChapterInfo : KeyValuePairInfo { }

    [DataContract]
    public class ResourceGradeInfo : KeyValuePairInfo { }

    [DataContract]
    public class KeyValuePairInfo {
        [DataMember( Name = "key" )]
        public string Name { get; set; }

        [DataMember( Name = "value" )]
        public string Value { get; set; }
    }

    [DataContract]
    public class ResourceStageInfo : KeyValuePairInfo { }

    [DataContract]
    public class ResourceSubjectInfo : KeyValuePairInfo { }

    [DataContract]
    public class ResourceVersionInfo : KeyValuePairInfo { }
}
