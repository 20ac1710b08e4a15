/*
 * Reads machine facts for the header through WMI queries, the registry and WPF screen metrics, and
 * hashes strings with MD5. Each property runs its query again on every access, and Header reads
 * each one once.
 */
using System;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using System.Windows;
namespace Myou
{
    static class Info
    {
        /// <summary>
        /// A fresh GUID hashed to 32 lowercase hex characters, so each access yields a new id.
        /// </summary>
        public static string SessionId
        {
            get { return Md5Str(Guid.NewGuid().ToString()); }
        }

        /// <summary>
        /// Returns the uppercase MAC of the first adapter with IP enabled, in WMI enumeration
        /// order, or null when no adapter is enabled.
        /// </summary>
        public static string Mac
        {
            get
            {
                using (var mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                using (var moc = mc.GetInstances())
                {
                    foreach (var o in moc)
                    {
                        using (var mo = (ManagementObject) o)
                        {
                            if ((bool) mo["IPEnabled"])
                            {
                                return mo["MacAddress"].ToString().ToUpper();
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Hashes the ASCII bytes of the text, where characters outside ASCII become '?', and
        /// writes each of the 16 hash bytes as two lowercase hex digits, giving 32 characters.
        /// </summary>
        public static string Md5Str(string str)
        {
            var encoding = new ASCIIEncoding();
            var bytes = encoding.GetBytes(str);
            var md5 = new MD5CryptoServiceProvider();
            var md5Hash = md5.ComputeHash(bytes);
            var sb = new StringBuilder();
            for (var i = 0; i < md5Hash.Length; i++)
            {
                sb.AppendFormat("{0:x2}", md5Hash[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// With several processors, the name of the last one enumerated wins; the result is null if
        /// the query returns none.
        /// </summary>
        public static string CPU
        {
            get
            {
                string cpuInfo = null;
                var cimobject = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
                foreach (var mo in from ManagementObject mo in cimobject.Get()
                                   select mo)
                {
                    cpuInfo = Convert.ToString(mo["Name"]);
                }
                return cpuInfo;
            }
        }

        public static string RAM
        {
            get
            {
                var managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory");
                // Sums Capacity in bytes over all memory modules and divides by 10^9: two
                // 8589934592-byte modules give 17.18, shown as "17.2G".
                return managementObjectSearcher.Get().Cast<ManagementObject>().Sum(wmi => Convert.ToDouble(wmi.GetPropertyValue("Capacity").ToString()) / Math.Pow(1000, 3)).ToString("F1") + "G";
            }
        }

        /// <summary>
        /// Reads the product name from the Windows NT CurrentVersion key, or returns null when that
        /// key cannot be opened.
        /// </summary>
        public static string Os
        {
            get
            {
                var st = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
                if (st == null) return null;
                var name = st.GetValue("ProductName").ToString();
                st.Close();
                return name;
            }
        }

        public static string ScreenSize
        {
            // Width and height of the primary screen in WPF device-independent units, such as
            // "1920*1080".
            get { return SystemParameters.PrimaryScreenWidth + "*" + SystemParameters.PrimaryScreenHeight; }
        }

        /// <summary>
        /// As with CPU, the description of the last monitor enumerated wins, or the result is null
        /// if there is none.
        /// </summary>
        public static string ScreenType
        {
            get
            {

                string screenType = null;
                var cimobject = new ManagementObjectSearcher("SELECT * FROM Win32_DesktopMonitor");
                foreach (var mo in from ManagementObject mo in cimobject.Get() select mo)
                {
                    screenType = Convert.ToString(mo["Description"]);
                }
                return screenType;

            }
        }

        /// <summary>
        /// The processor's AddressWidth prefixed with "x", so 64 gives "x64"; the result is an
        /// empty string if the query returns nothing.
        /// </summary>
        public static string Osbit
        {
            get
            {
                var osBit = string.Empty;
                var options = new ConnectionOptions();
                var scope = new ManagementScope("//localhost", options);
                var query = new ObjectQuery("select AddressWidth from Win32_Processor");

                var searcher = new ManagementObjectSearcher(scope, query);
                var collection = searcher.Get();
                foreach (ManagementObject mo in collection)
                {
                    osBit = "x" + mo["AddressWidth"];
                }
                return osBit;
            }
        }

        public static string TimeZone
        {
            get
            {
                // Takes the standard offset without daylight saving and rounds it to whole hours:
                // +8 gives "+8", -5 gives "-5", zero gives "0", and +5.5 rounds to the even 6,
                // giving "+6".
                var timezone = Convert.ToInt16(TimeZoneInfo.Local.BaseUtcOffset.TotalHours);
                return timezone > 0 ? ("+" + timezone) : timezone.ToString();
            }
        }
    }
}
