/*
 * Device and app description sent with every payload. The constructor returns at once, and a
 * thread-pool work item fills the fields from Info, the environment and the current culture. A
 * ManualResetEvent records when that work has ended. The serializer calls WaitUntilFilled before
 * writing, so any payload that includes this header blocks until filling is done. Because the
 * event is set in a finally block, serialization goes ahead even if a read fails, and the fields
 * not yet assigned stay null.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;

namespace Myou
{
    [DataContract]
    public class Header
    {
        [DataMember(Order = 0, Name = "deviceid_md5")]
        public string DeviceidMd5;

        [DataMember(Order = 1, Name = "appkey")]
        public string Appkey;

        [DataMember(Order = 2, Name = "app_version")]
        public string AppVersion;

        [DataMember(Order = 3, Name = "res")]
        public string Res;

        [DataMember(Order = 4, Name = "os")]
        public string Os;

        [DataMember(Order = 5, Name = "osbit")]
        public string Osbit;

        [DataMember(Order = 6, Name = "os_version")]
        public string OsVersion;

        [DataMember(Order = 7, Name = "cpu")]
        public string CPU;

        [DataMember(Order = 8, Name = "ram_size")]
        public string RAMSize;

        [DataMember(Order = 9, Name = "language")]
        public string Language;

        [DataMember(Order = 10, Name = "timezone")]
        public string Timezone;

        [DataMember(Order = 11, Name = "graphics")]
        public string Graphics;

        /// <summary>
        /// Starts unset and stays set once set, so only serializations that begin before filling
        /// ends have to wait.
        /// </summary>
        private readonly ManualResetEvent _filled = new ManualResetEvent(false);

        /// <summary>
        /// Fields are filled on a thread-pool thread because the WMI and registry reads are slow.
        /// Serializing waits until that work ends, and an exception thrown there is not caught
        /// here.
        /// </summary>
        public Header(string appName, string appVersion, string appKey)
        {
            ThreadPool.QueueUserWorkItem(obj =>
            {
                try
                {
                    // The device id is the MD5 hex of the MAC address joined with the app name, so
                    // the same machine and app always give the same id.
                    DeviceidMd5 = Info.Md5Str(Info.Mac + appName);
                    Appkey = appKey;
                    AppVersion = appVersion;
                    Res = Info.ScreenSize;
                    Os = Info.Os;
                    Osbit = Info.Osbit;
                    OsVersion = Environment.OSVersion.Version.ToString();
                    CPU = Info.CPU;
                    RAMSize = Info.RAM;
                    Language = CultureInfo.CurrentCulture.Name;
                    Timezone = Info.TimeZone;
                    Graphics = Info.ScreenType;
                }
                finally
                {
                    _filled.Set();
                }
            });
        }

        [OnSerializing]
        private void WaitUntilFilled(StreamingContext context)
        {
            _filled.WaitOne();
        }
    }
}
