using Microsoft.Practices.Prism.Modularity;

namespace CyriDex.Foundation
{
    /// <summary>
    /// Base of the program's Prism modules; the bootstrapper calls Initialize once.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        public abstract void Initialize();
    }
}
