using System.Collections.Generic;

namespace SEP.Business.Models
{
    /// <summary>
    /// What the uploading page collects: the files (path to upload name), the chapter, and the
    /// resource type and range codes (-1 when none is chosen).
    /// </summary>
    public class UploadingInfo
    {
        public string Chapter { get; set; }

        public IDictionary<string, string> FileDictionary { get; set; }

        public int TypeCode { get; set; }

        public int RangeCode { get; set; }
    }
}
