using System;
using System.IO;

namespace CyriDex.Business.AutoUpdate
{
    public enum InstalledPackType
    {
        Release,
        Test
    }

    public static class UpdateHelper
    {
        /// <summary>
        /// Test where UpdateTest.txt stands beside the program, the marker that the updater reads
        /// too; else Release.
        /// </summary>
        public static InstalledPackType GetInstalledPackType()
        {
            return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTest.txt"))
                ? InstalledPackType.Test
                : InstalledPackType.Release;
        }
    }
}
