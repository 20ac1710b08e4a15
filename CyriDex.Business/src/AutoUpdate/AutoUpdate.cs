using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Sytazo.IO.Log;

namespace CyriDex.Business.AutoUpdate
{
    /// <summary>
    /// Starts the updater that stands beside the program.
    /// </summary>
    public static class AutoUpdate
    {
        public const string UpdateExe = "Update_Vke1.exe";

        private static Process _updater;

        /// <summary>
        /// The updater gets one argument, the items joined by ';' (AutoStart;language).
        /// </summary>
        public static void StartUpdate(List<string> args)
        {
            try
            {
                _updater = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdateExe), string.Join(";", args))
                {
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    UseShellExecute = false
                });
            }
            catch (Exception e)
            {
                LogService.WriteError("could not start the updater", e);
            }
        }

        /// <summary>
        /// Ends the updater if it still runs.
        /// </summary>
        public static void StopUpdate()
        {
            var updater = _updater;
            if (updater != null && !updater.HasExited)
            {
                updater.Kill();
            }
        }
    }
}
