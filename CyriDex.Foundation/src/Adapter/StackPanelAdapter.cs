/*
 * Keeps a StackPanel's Children in step with a Prism region's Views: CreateRegion supplies a plain
 * Region, and Adapt subscribes once to the views collection so that each later change is copied
 * into the panel.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace CyriDex.Foundation.Adapter
{
    /// <summary>
    /// Makes a StackPanel a region: its children follow the region's views.
    /// </summary>
    public class StackPanelAdapter : RegionAdapterBase<StackPanel>
    {
        public StackPanelAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, StackPanel regionTarget)
        {
            region.Views.CollectionChanged += (sender, e) =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New views are inserted where the change reports them, so the panel keeps
                        // the region's order; two views added at index 3 land at 3 and 4.
                        var index = e.NewStartingIndex;
                        foreach (UIElement view in e.NewItems)
                        {
                            regionTarget.Children.Insert(index++, view);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (UIElement view in e.OldItems)
                        {
                            regionTarget.Children.Remove(view);
                        }
                        break;
                    // Replace, Move and Reset come here: the panel is emptied and refilled from
                    // region.Views in their current order.
                    default:
                        regionTarget.Children.Clear();
                        foreach (UIElement view in region.Views)
                        {
                            regionTarget.Children.Add(view);
                        }
                        break;
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new Region();
        }
    }
}
