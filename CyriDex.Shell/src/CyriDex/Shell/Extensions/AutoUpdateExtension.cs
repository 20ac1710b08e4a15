/*
 * Starts the auto-updater only on Release installs, deferring the call through
 * DispatcherTask.Start with 5000, and stops it on Detach.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Sytazo.Windows;
using CyriDex.Business;
using CyriDex.Business.AutoUpdate;
using CyriDex.Business.Services.SM;

namespace CyriDex.Shell.Extensions
{
    class AutoUpdateExtension : IExtension<App>
    {
        public void Attach(App owner)
        {
            if (UpdateHelper.GetInstalledPackType() == InstalledPackType.Release)
            {
                DispatcherTask.Start(5000, () =>
                {
                    List<string> args = new List<string>() { "AutoStart", AppConfigService.AppLang };
                    AutoUpdate.StartUpdate(args);
                });
            }
        }

        /// <summary>
        /// StopUpdate is called even when the Release check skipped starting the updater.
        /// </summary>
        public void Detach(App owner)
        {
            AutoUpdate.StopUpdate();
        }
    }
}
