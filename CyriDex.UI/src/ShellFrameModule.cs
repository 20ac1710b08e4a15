using CyriDex.Foundation;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace CyriDex.UI
{
    /// <summary>
    /// The Prism module of the UI assembly; its shell window is exported to MEF and needs no setup.
    /// </summary>
    [ModuleExport(typeof(ShellFrameModule))]
    public class ShellFrameModule : ModuleBase
    {
        public override void Initialize()
        {
        }
    }
}
