/*
 * Startup trial handling: VerifyTrial, when no permanent license exists, starts a one-shot
 * two-second DispatcherTimer on the application dispatcher. Its tick stops the timer and, if the
 * trial has run out, swaps the activation tip resource for the trial-end text. While trial days
 * remain, it instead asks AuthorizationService to activate. VkeClient calls SetVersionInfo on each
 * native client it builds.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using SWCoreSharp.SWAuthorization.SWAuthClients;
using CyriDex.Business;
using Sytazo.Platform;
using CyriDex.Business.Services.SM;

namespace CyriDex.Authorization
{
    internal static class VersionAction
    {
        internal static void SetVersionInfo(SWAuthClientBase client)
        {
            // Sets the pre-authorization for the CyriDex license type with the value 15 on the
            // given client.
            client.SetPreAuth(SWAuthLicenseType.CyriDex, 15);
        }
        /// <summary>
        /// 每日执行试用期提示信息
        /// </summary>
        internal static void VerifyTrial() 
        {
            if (!VkeActivationState.EnVkeState.IsPermanent)
            {
                var timer = new DispatcherTimer(
                    TimeSpan.FromSeconds(2),
                    DispatcherPriority.ContextIdle,
                    OnTrialTip,
                    Application.Current.Dispatcher
                    );
                timer.Start();
            }
        }

        private static void OnTrialTip(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            ModifyTipWhenTrialEnds();
            GiveTipWhenTrial();
        }

        /// <summary>
        /// 试用期结束修改提示
        /// </summary>
        private static void ModifyTipWhenTrialEnds()
        {
            if (!VkeActivationState.EnVkeState.IsPermanent)
            {
                if (VkeActivationState.EnVkeState.TimeLeft.TotalDays <= 0)
                {
                    // The handler re-applies the override after every language change and the
                    // assignment below applies it now. Each call adds another handler, and none is
                    // ever removed.
                    AppConfigService.LanguageChanged += lang =>
                    {
                        Application.Current.Resources["Lang.Auth.ActivationTip"] = Application.Current.Resources["Lang.Auth.TrialEndActivationTip"];
                    };
                    Application.Current.Resources["Lang.Auth.ActivationTip"] = Application.Current.Resources["Lang.Auth.TrialEndActivationTip"];
                }
            }
        }

        /// <summary>
        /// 每日提示授权信息
        /// </summary>
        private static void GiveTipWhenTrial()
        {
            if (!VkeActivationState.EnVkeState.IsPermanent)
            {
                if (VkeActivationState.EnVkeState.TimeLeft.TotalDays > 0)
                {
                    // Reached only with days remaining and no permanent license; false is passed
                    // straight to AuthorizationService.Activate.
                    AuthorizationService.Activate(false);
                }
            }
        }

    }
}
