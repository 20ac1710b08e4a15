using System.Security.Cryptography;
using System.Windows;
using System.Windows.Resources;

namespace DrareNex
{
    public enum UpdateWindowType
    {
        IsNewest,
        BeingUpdate,
        UpdateComplete,
        UpdateFailed,
    }

    public struct UpdateFile
    {
        public string Name;
        public string Md5;
        public string Uripath;
        public string Locpath;
    }
}
