/*
 * A UserControl with the same instrumentation as DockPanelEx. Changes to a child's desired size,
 * and property changes, go to TracingHelper first. Measure and arrange run through
 * ProfileHelper.Profile with the offered size, returning the base UserControl results.
 */
namespace BelsaTra.GarmeRix
{
    using System.Windows;
    using System.Windows.Controls;

    public class UserControlEx : UserControl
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
            return ProfileHelper.Profile(
                "MeasureOverride",
                this,
                () => base.MeasureOverride(availableSize),
                availableSize);
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            // The arrange size is passed as well, so traced runs at higher levels include it in
            // the innermost scope's text.
            return ProfileHelper.Profile(
                "ArrangeOverride",
                this,
                () => base.ArrangeOverride(arrangeBounds),
                arrangeBounds);
        }
    }
}
