using System.ServiceModel;

namespace CyriDex.Shell.Extensions
{
    /// <summary>
    /// Bootstrap决代并加载全套组件
    /// </summary>
    class BootstrappExtension : IExtension<App>
    {
        /// <summary>
        /// 行为被挂载
        /// </summary>
        /// <param name="owner"></param>
        public void Attach(App owner)
        {
            // Attaching this extension runs the whole Prism bootstrap in one call, so the caller
            // blocks until the modules are composed.
            new BootStrapper().Run();
        }

        /// <summary>
        /// 行为被解除
        /// </summary>
        /// <param name="owner"></param>
        public void Detach(App owner)
        {
        }
    }
}
