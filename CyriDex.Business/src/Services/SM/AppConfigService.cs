using System;
using System.Configuration;
using System.Globalization;

namespace CyriDex.Business.Services.SM
{
    /// <summary>
    /// The program's settings, read from the appSettings of its configuration file.
    /// </summary>
    public static class AppConfigService
    {
        private static string _appLang = Setting("AppLang", CultureInfo.CurrentUICulture.Parent.Name);

        public static readonly AppConfigData ConfigData = new AppConfigData
        {
            RepairUgeeDriverOnLaunch = bool.Parse(Setting("RepairUgeeDriverOnLaunch", "false")),
            DigipadDriverRepairCommand = Setting("DigipadDriverRepairCommand", string.Empty)
        };

        /// <summary>
        /// Raised with the new language when AppLang changes.
        /// </summary>
        public static event Action<string> LanguageChanged;

        public static string AppLang
        {
            get { return _appLang; }
            set
            {
                if (_appLang == value)
                {
                    return;
                }
                _appLang = value;
                var handler = LanguageChanged;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        private static string Setting(string key, string defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }

    public class AppConfigData
    {
        public bool RepairUgeeDriverOnLaunch { get; set; }

        /// <summary>
        /// The Digipad driver's repair program and its arguments, e.g. "C:\Drivers\Repair.exe" /quiet.
        /// </summary>
        public string DigipadDriverRepairCommand { get; set; }
    }
}
