using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using CyriDex.Business.Services.SM;
using Sytazo.IO.Log;

namespace CyriDex.UI.Helpers
{
    public static class CommandHelper
    {
        /// <summary>
        /// Starts the Digipad driver's repair command (setting DigipadDriverRepairCommand: the
        /// program, quoted when it holds spaces, then its arguments) hidden, without waiting. A
        /// program that is missing or not set is logged.
        /// </summary>
        public static void RepairDigipadDriverQuietly()
        {
            var command = Regex.Match(Environment.ExpandEnvironmentVariables(AppConfigService.ConfigData.DigipadDriverRepairCommand),
                "^\\s*(?:\"([^\"]+)\"|(\\S+))\\s*(.*)$");
            try
            {
                Process.Start(new ProcessStartInfo(command.Groups[1].Value + command.Groups[2].Value, command.Groups[3].Value)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
            }
            catch (Exception e)
            {
                LogService.WriteError("Digipad driver repair not started: " + AppConfigService.ConfigData.DigipadDriverRepairCommand, e);
            }
        }
    }
}
