/*
 * Adds logging handlers for unhandled exceptions on Attach. Detach leaves them in place.
 */
using System;
using System.Windows;
using System.ServiceModel;
using Sytazo.IO.Log;

namespace CyriDex.Shell.Extensions
{
    class ExceptionExtension : IExtension<App>
    {
        public void Attach(App owner)
        {
            owner.DispatcherUnhandledException += (sender, args) =>
                {
                    // Marking the dispatcher exception as handled keeps the application running
                    // after it is logged.
                    args.Handled = true;
                    LogService.WriteFatal("DispatcherUnhandledException", args.Exception);
                };

            // ExceptionObject is typed as object, so its text is wrapped in a new Exception for
            // the log call.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => LogService.WriteFatal("UnhandledException", new Exception(args.ExceptionObject.ToString()));
        }

        public void Detach(App owner)
        {
        }
    }
}
