/*
 * Authorization client for the CyriDex (Vke) license, shared through Instance. It builds an
 * SWAuthClientCyriDex with code "01" and applies VersionAction's pre-authorization. When a
 * function fails verification, it queues a not-available message and starts activation. When
 * activation is requested, it shows CyriDexActivationWindow modally over the main window and hands
 * it the request.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Sytazo.Platform;
using Sytazo.Windows;
using SWCoreSharp.SWAuthorization.SWAuthClients;
using Sytazo.IO.Log;

namespace CyriDex.Authorization
{
    internal class VkeClient : AuthorizationClient
    {
        public VkeClient() { }

        internal static VkeClient Instance = new VkeClient();

        internal static string AuthServiceAddressBase
        {
            get
            {
                // Always null, so both clients keep the default service address of
                // SWAuthClientSetting.
                return null;
            }
        }

        protected override SWAuthClientBase CreateClientInfo()
        {
            var setting = new SWAuthClientSetting();
            var authServiceAddressBase = AuthServiceAddressBase;
            if (!string.IsNullOrEmpty(authServiceAddressBase))
            {
                setting.AuthServiceAddressBase = authServiceAddressBase;
            }
            var vkeClient = new SWAuthClientCyriDex(
                "01",
                setting);
            VersionAction.SetVersionInfo(vkeClient);
            return vkeClient;
        }

        public override bool IsActivatedInDebug
        {
            get
            {
                return base.IsActivatedInDebug;
            }
        }

        protected override void OnFunctionVerified(ActivationVerifyArgs e)
        {
            CyriDexActivationWindow.SetNextMessage(Lang.Get("Lang.Auth.FunctionNotAvailable"));
            // The message is set before e.Activate() so that an activation window built before the
            // dispatcher goes idle shows it.
            e.Activate();
        }

        protected override void OnActivating(ActivatingArgs e)
        {
            try
            {
                var mainWindow = Application.Current.MainWindow;
                var activationWindow = new CyriDexActivationWindow()
                {
                    Owner = mainWindow,
                    ActivatingArgs = e,
                };
                // ShowDialog blocks until the window closes. Failures while building or showing it
                // are logged, not rethrown.
                activationWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                LogService.WriteError("error showing vkeclient\n" + ex);
            }
        }
    }
}
