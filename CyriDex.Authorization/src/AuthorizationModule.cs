/*
 * When the app reports itself as CyriDex and the combined activation state still has trial time
 * left, module initialization schedules the delayed trial check and prompt through VersionAction.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using System;
using System.Windows;
using System.Windows.Threading;

using Sytazo.Platform;
using Sytazo.IO.Log;
using Sytazo.Windows;
using CyriDex.Business.Services.SM;
using CyriDex.Business;
using CyriDex.Custom;

namespace CyriDex.Authorization
{
    [ModuleExport(typeof(AuthorizationModule))]
    public class AuthorizationModule : Foundation.ModuleBase
    {
        /// <summary>
        /// 初始化通知教鞭授权模块
        /// </summary>
        public override void Initialize()
        {
            //HACK:根据CyriDexEnterpriseEdu模块中默认构造弹出的授权框可能会对于教鞭(VKE)造成临时或者长期授权过期时提示的干扰。
            if (AppInfo.IsCyriDex)
            {
                // Reading EnVkeState here also runs its static initializer, which queries both
                // license clients once. A TimeLeft of zero or less skips the check.
                if (VkeActivationState.EnVkeState.TimeLeft.TotalDays > 0)
                {
                    VersionAction.VerifyTrial();
                }
            }
        }

        /// <summary>
        /// Set when this type is first initialized and compared by date in the activation window's
        /// OnLoaded to decide whether the license state needs refreshing.
        /// </summary>
        internal static DateTime LastCheckedTime = DateTime.Now;
    }
}
