/*
 * Holds the file and process names that a settings object fills in for one product.
 */
using System.Collections.Generic;

namespace DrareNex
{
    public class Name
    {
        public string FileInfo;
        public string UpdateExe;
        public string ReleaseTxt;
        public string MainProcessName;
        public List<string> KillName = new List<string>();
    }
}
