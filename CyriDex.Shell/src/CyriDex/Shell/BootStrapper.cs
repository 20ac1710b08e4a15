/*
 * Configures the Prism MEF bootstrapper that BootstrappExtension runs. It fills the aggregate
 * catalog from the listed assemblies, exports the container as a value of its own and adds a
 * StackPanel region adapter. It then resolves SplashScreenWindow as the shell and shows it as the
 * main window. The base Run calls these overrides, and it fills the catalog before it builds the
 * container.
 */
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using Microsoft.Practices.Prism.MefExtensions;

using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using CyriDex.Culture;
using CyriDex.UI.Views.Windows;
using CyriDex.UI;
using CyriDex.Business;
using CyriDex.Foundation.Adapter;
namespace CyriDex.Shell
{
    /// <summary>
    /// 此类建议放在shell中 以与平台物理隔离 但目前平台没有shell
    /// </summary>
    class BootStrapper : MefBootstrapper
    {
        /// <summary>
        /// 获得shell
        /// </summary>
        /// <returns></returns>
        protected override DependencyObject CreateShell()
        {
            // The shell is the SplashScreenWindow export, so that type must be exported from one
            // of the catalog assemblies or composition fails here.
            return this.Container.GetExportedValue<SplashScreenWindow>();
        }

        /// <summary>
        /// Shows the shell as the application's main window.
        /// </summary>
        protected override void InitializeShell()
        {
            Application.Current.MainWindow = (Window)this.Shell;
            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// 配置程序的目录内容
        /// </summary>
        protected override void ConfigureAggregateCatalog()
        {          
            // Each AssemblyCatalog adds that assembly's MEF exports. A part in an assembly not
            // listed here cannot be imported through this container.
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(BootStrapper).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(BusinessModule).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(CultureModule).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ShellFrameModule).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Sytazo.SEP.CloudResource.CloudResourceService).Assembly)); //云资源
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(SEP.Business.Account.AccountService).Assembly)); //云账号
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Communication.Torrara.CommunicationModule).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Authorization.AuthorizationModule).Assembly));
        }

        /// <summary>
        /// 配置施加到Region上的行为
        /// </summary>
        /// <returns></returns>
        protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return base.ConfigureDefaultRegionBehaviors();
        }

        /// <summary>
        /// 配置区域适配器
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings mappings = base.ConfigureRegionAdapterMappings();

            // The StackPanel mapping is added on top of the base mappings so StackPanel controls
            // can host regions. The behavior factory is taken from the container, which is already
            // configured by this point.
            mappings.RegisterMapping(typeof(StackPanel), new StackPanelAdapter(this.Container.GetExportedValue<IRegionBehaviorFactory>()));
            return mappings;
        }

        /// <summary>
        /// 配置容器
        /// </summary>
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            // Exports the container as its own value so parts can import the CompositionContainer.
            // This must come after base.ConfigureContainer, which builds the default exports.
            AttributedModelServices.ComposeExportedValue(this.Container, this.Container);
        }
    }
}
