/*
 * Ends processes by name through one shared instance, reached with GetInstance because the
 * constructor is private.
 */
using System;
using System.Diagnostics;
using Sytazo.IO.Log;

namespace CyriDex.Business.Helpers
{
    public class ProcessHelper
    {
        private static readonly ProcessHelper Instance = new ProcessHelper();

        private ProcessHelper()
        {
        }

        public static ProcessHelper GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Ends every process of that name (without ".exe"); one that can't be ended is logged.
        /// </summary>
        public void KillProcess(string processName)
        {
            // GetProcessesByName gives an empty array when no process of that name runs, and then
            // the loop does nothing.
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                    // Waits at most 5000 ms for each process before going on to the next.
                    process.WaitForExit(5000);
                }
                catch (Exception e)
                {
                    // An exception from Kill or WaitForExit is logged and the loop goes on with
                    // the remaining processes.
                    LogService.WriteError("could not end " + processName, e);
                }
            }
        }
    }
}
