/*
 * Provides a fixed install-mode answer and a registry subkey path.
 */
using Microsoft.Win32;

namespace CyriDex.Utils
{
    public class InstallationHelper
    {
        public static bool IsIndependentInstall()
        {
            return true;
        }

        /// <summary>
        /// The path names no hive, so callers choose the root key.
        /// </summary>
        public static readonly string CyriDexRegistryPath = @"SOFTWARE\Velsatec\EasiAction";
    }
}
