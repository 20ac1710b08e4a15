using CyriDex.Foundation;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace CyriDex.Business
{
    /// <summary>
    /// The Prism module of the business assembly; its services are static and need no setup.
    /// </summary>
    [ModuleExport(typeof(BusinessModule))]
    public class BusinessModule : ModuleBase
    {
        public override void Initialize()
        {
        }
    }
}
