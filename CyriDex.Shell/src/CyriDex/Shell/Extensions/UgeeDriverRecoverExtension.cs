/*
 * When the app attaches this extension, it runs the quiet Digipad driver repair, but only if the
 * config flag read at that moment is set.
 */
using System.Windows.Interop;
using System.Windows.Threading;
using System.ServiceModel;
using System.Windows;
using CyriDex.UI.Helpers;
using CyriDex.Business.Services.SM;


namespace CyriDex.Shell.Extensions
{
    // Digipad驱动修复,如果驱动损坏,避免出现不在消息中心,只能关闭后才能收到消息的bug
    class UgeeDriverRecoverExtension:IExtension<App>
    {
        public void Attach(App owner) {
            if (AppConfigService.ConfigData.RepairUgeeDriverOnLaunch) {
                CommandHelper.RepairDigipadDriverQuietly();    
            }
        }

        /// <summary>
        /// Attach keeps no state, so there is nothing to undo here.
        /// </summary>
        public void Detach(App owner) { }
    }
}
