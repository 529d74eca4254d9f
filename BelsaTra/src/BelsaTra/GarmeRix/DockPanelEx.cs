/*
 * A DockPanel that reports changes to a child's desired size, and its own property changes, to
 * TracingHelper before the normal handling. It runs measure and arrange through
 * ProfileHelper.Profile under the names "MeasureOverride" and "ArrangeOverride", passing the
 * offered size so traced runs can log it. The layout results are the base DockPanel results,
 * unchanged.
 */
namespace BelsaTra.GarmeRix
{
    using System.Windows;
    using System.Windows.Controls;

    public class DockPanelEx : DockPanel
    {
        protected override void OnChildDesiredSizeChanged(UIElement child)
        {
            TracingHelper.OnChildDesiredSizeChanged(this, child);
            base.OnChildDesiredSizeChanged(child);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            TracingHelper.OnPropertyChanged(this, e);
            base.OnPropertyChanged(e);
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // The lambda defers base.MeasureOverride, so Profile can open its scopes before layout
            // runs and close them afterwards.
            return ProfileHelper.Profile(
                "MeasureOverride",
                this,
                () => base.MeasureOverride(availableSize),
                availableSize);
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            return ProfileHelper.Profile(
                "ArrangeOverride",
                this,
                () => base.ArrangeOverride(arrangeBounds),
                arrangeBounds);
        }
    }
}
