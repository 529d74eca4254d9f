using System.Windows;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Places the overlay or the more button item by item. Each method returns null to keep the
    /// value attached to the parent element; programs override the ones they need.
    /// </summary>
    public class CmfPropertiesSelector
    {
        public virtual HorizontalAlignment? GetHorizontalAlignment(object item, FrameworkElement container)
        {
            return null;
        }

        public virtual VerticalAlignment? GetVerticalAlignment(object item, FrameworkElement container)
        {
            return null;
        }

        public virtual Thickness? GetMargin(object item, FrameworkElement container)
        {
            return null;
        }

        public virtual bool? IsVisible(object item, FrameworkElement container)
        {
            return null;
        }
    }
}
