// Stand-in cloud server: the shapes of its data files and of the answers that the project's
// response classes do not let it build.
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sytazo.SEP.Foundation;

namespace CloudServer
{
    [DataContract]
    public class User
    {
        [DataMember(Name = "userName")] public string UserName;
        [DataMember(Name = "password", EmitDefaultValue = false)] public string Password;
        [DataMember(Name = "cnname")] public string CnName;
        [DataMember(Name = "photoURL")] public string Photo;
    }

    [DataContract]
    public class Pair
    {
        [DataMember(Name = "key")] public string Name;
        [DataMember(Name = "value")] public string Value;
    }

    [DataContract]
    public class Stage : Pair
    {
        [DataMember(Name = "grades")] public List<Pair> Grades;
        [DataMember(Name = "subjects")] public List<Subject> Subjects;
    }

    [DataContract]
    public class Subject : Pair
    {
        [DataMember(Name = "versions")] public List<Pair> Versions;
    }

    [DataContract]
    public class Node
    {
        [DataMember(Name = "id")] public string Id;
        [DataMember(Name = "name")] public string Name;
        /// <summary>Absent for a leaf.</summary>
        [DataMember(Name = "nodes", EmitDefaultValue = false)] public List<Node> Nodes;
    }

    [DataContract]
    public class ChapterTree
    {
        [DataMember(Name = "stage")] public string Stage;
        [DataMember(Name = "grade")] public string Grade;
        [DataMember(Name = "subject")] public string Subject;
        [DataMember(Name = "version")] public string Version;
        [DataMember(Name = "nodes")] public List<Node> Nodes;
    }

    [DataContract]
    public class LoginAnswer : BasicResponse
    {
        [DataMember(Name = "tokenId")] public string TokenId;
        [DataMember(Name = "user")] public User User;
    }

    [DataContract]
    public class MetadataAnswer : BasicResponse
    {
        [DataMember(Name = "category")] public Category Category;
    }

    [DataContract]
    public class Category
    {
        [DataMember(Name = "stages")] public List<Pair> Stages;
        [DataMember(Name = "grades")] public List<Pair> Grades;
        [DataMember(Name = "subjects")] public List<Pair> Subjects;
        [DataMember(Name = "versions")] public List<Pair> Versions;
    }

    [DataContract]
    public class ChapterAnswer : BasicResponse
    {
        [DataMember(Name = "syllabusTree")] public ChapterTreeAnswer Tree;
    }

    [DataContract]
    public class ChapterTreeAnswer
    {
        [DataMember(Name = "syllabusNodes")] public ChapterTree Nodes;
    }

    [DataContract]
    public class ResourcesAnswer : BasicResponse
    {
        [DataMember(Name = "page")] public Page Page;
    }

    [DataContract]
    public class Page
    {
        [DataMember(Name = "totalCount")] public long TotalCount;
        [DataMember(Name = "totalPages")] public long TotalPages;
        [DataMember(Name = "pageSize")] public long PageSize;
        [DataMember(Name = "result")] public List<StoredResource> Result;
    }

    /// <summary>
    /// An uploaded file as the server keeps and lists it.
    /// </summary>
    [DataContract]
    public class StoredResource
    {
        [DataMember(Name = "resourceId")] public string Id;
        [DataMember(Name = "name")] public string Name;
        [DataMember(Name = "type")] public string TypeCode;
        [DataMember(Name = "iconUrl")] public string IconUrl;
        [DataMember(Name = "fileSize")] public long Size;
        [DataMember(Name = "mime")] public string Extension;
        public int Range;
        public string Chapter;
        public string Owner;
        public string FilePath;
    }
}
