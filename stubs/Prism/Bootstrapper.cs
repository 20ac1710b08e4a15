// Stand-in for Prism 4's bootstrapper (Prism is not served): own code written from the program's calls.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Base of the bootstrappers: Run builds the container, the shell and the modules.
    /// </summary>
    public abstract class Bootstrapper
    {
        public DependencyObject Shell { get; protected set; }

        public abstract void Run();

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            return new RegionAdapterMappings();
        }

        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return new RegionBehaviorFactory();
        }
    }
}

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Run: aggregate catalog, ConfigureAggregateCatalog, MEF container, ConfigureContainer, region
    /// adapter mappings, default region behaviors, CreateShell, InitializeShell, then Initialize of
    /// every module exported with ModuleExport, once each.
    /// </summary>
    public abstract class MefBootstrapper : Bootstrapper
    {
        public AggregateCatalog AggregateCatalog { get; private set; }

        public CompositionContainer Container { get; private set; }

        public override void Run()
        {
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            ConfigureContainer();
            ConfigureRegionAdapterMappings();
            ConfigureDefaultRegionBehaviors();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
            foreach (var module in Container.GetExportedValues<IModule>())
            {
                module.Initialize();
            }
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        /// <summary>
        /// Exports the region behavior factory that region adapters are built with.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.ComposeExportedValue<IRegionBehaviorFactory>(new RegionBehaviorFactory());
        }

        protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return Container.GetExportedValue<IRegionBehaviorFactory>();
        }
    }
}
