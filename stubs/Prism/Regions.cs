// Stand-in for Prism 4's regions (Prism is not served): own code written from the program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionBehaviorFactory
    {
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }

    /// <summary>
    /// A named place that shows views.
    /// </summary>
    public interface IRegion
    {
        string Name { get; set; }

        ObservableCollection<object> Views { get; }
    }

    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();

        public string Name { get; set; }

        public ObservableCollection<object> Views
        {
            get { return _views; }
        }
    }

    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    /// <summary>
    /// Makes a control of type T a region: the control shows the region's views.
    /// </summary>
    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; private set; }

        public IRegion Initialize(object regionTarget, string regionName)
        {
            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, (T)regionTarget);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// Which adapter makes a region of which control type.
    /// </summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            _mappings.Add(controlType, adapter);
        }
    }
}
