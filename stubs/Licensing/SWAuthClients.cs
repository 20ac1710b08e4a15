// Stand-in for the licence library's clients (SWCoreSharp.SWAuthorization): own code written from the
// program's calls. A pre-authorised trial is kept on disk, one file a licence type holding its first
// day and its length, so it counts down from its first use and is not renewed by a later start.
using System;
using System.Globalization;
using System.IO;

namespace SWCoreSharp.SWAuthorization.SWAuthClients
{
    public enum SWAuthLicenseType
    {
        CyriDex,
        EasiNoteEdu3
    }

    public class SWAuthClientSetting
    {
        public string AuthServiceAddressBase { get; set; }
    }

    public abstract class SWAuthClientBase
    {
        private const string DateFormat = "yyyy-MM-dd";
        private readonly SWAuthLicenseType _licenseType;

        protected SWAuthClientBase(string productCode, SWAuthClientSetting setting, SWAuthLicenseType licenseType)
        {
            _licenseType = licenseType;
        }

        /// <summary>
        /// Where the trials are kept.
        /// </summary>
        public static string TrialFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sytazo", "Licensing");

        /// <summary>
        /// Starts a trial of the given days for the licence type unless one was started before.
        /// </summary>
        public void SetPreAuth(SWAuthLicenseType licenseType, int days)
        {
            var path = TrialPath(licenseType);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(TrialFolder);
                File.WriteAllText(path, DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture) + ";" + days);
            }
        }

        /// <summary>
        /// Whole days left of this licence type's trial; zero when there is none or it has ended.
        /// </summary>
        internal TimeSpan TrialTimeLeft
        {
            get
            {
                var path = TrialPath(_licenseType);
                if (!File.Exists(path))
                {
                    return TimeSpan.Zero;
                }
                var fields = File.ReadAllText(path).Split(';');
                var firstDay = DateTime.ParseExact(fields[0].Trim(), DateFormat, CultureInfo.InvariantCulture);
                var daysLeft = int.Parse(fields[1].Trim()) - (DateTime.Today - firstDay).Days;
                return TimeSpan.FromDays(Math.Max(0, daysLeft));
            }
        }

        private static string TrialPath(SWAuthLicenseType licenseType)
        {
            return Path.Combine(TrialFolder, licenseType + ".trial");
        }
    }

    public class SWAuthClientCyriDex : SWAuthClientBase
    {
        public SWAuthClientCyriDex(string productCode, SWAuthClientSetting setting)
            : base(productCode, setting, SWAuthLicenseType.CyriDex)
        {
        }
    }

    public class SWAuthClientEasiNoteEdu3 : SWAuthClientBase
    {
        public SWAuthClientEasiNoteEdu3(string productCode, SWAuthClientSetting setting)
            : base(productCode, setting, SWAuthLicenseType.EasiNoteEdu3)
        {
        }
    }
}
