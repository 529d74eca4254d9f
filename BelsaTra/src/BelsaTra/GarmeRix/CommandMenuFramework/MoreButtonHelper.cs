/*
 * Attached properties, set on the element a CommandMenu is attached to, that place and show its
 * more buttons. A CmfPropertiesSelector set through PropertiesSelector can give values item by
 * item; wherever it returns null, the value attached here applies. Each property pairs a static
 * Get and Set accessor that read and write the value on the given object.
 */
using System.Windows;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Attached properties that place the more buttons the wrappers show in tablet mode, set on
    /// the element a CommandMenu is attached to.
    /// </summary>
    public class MoreButtonHelper
    {
        /// <summary>
        /// Registered without metadata, so the default is null, which means no selector.
        /// </summary>
        public static readonly DependencyProperty PropertiesSelectorProperty = DependencyProperty.RegisterAttached(
            "PropertiesSelector", typeof(CmfPropertiesSelector), typeof(MoreButtonHelper));

        public static CmfPropertiesSelector GetPropertiesSelector(DependencyObject obj)
        {
            return (CmfPropertiesSelector)obj.GetValue(PropertiesSelectorProperty);
        }

        public static void SetPropertiesSelector(DependencyObject obj, CmfPropertiesSelector value)
        {
            obj.SetValue(PropertiesSelectorProperty, value);
        }

        /// <summary>
        /// By default the button sits at the right end of the container, centred vertically.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.RegisterAttached(
            "HorizontalAlignment", typeof(HorizontalAlignment), typeof(MoreButtonHelper), new PropertyMetadata(HorizontalAlignment.Right));

        /// <summary>
        /// An element that never had this set returns the registered default, Right.
        /// </summary>
        public static HorizontalAlignment GetHorizontalAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalAlignmentProperty);
        }

        public static void SetHorizontalAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalAlignmentProperty, value);
        }

        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.RegisterAttached(
            "VerticalAlignment", typeof(VerticalAlignment), typeof(MoreButtonHelper), new PropertyMetadata(VerticalAlignment.Center));

        public static VerticalAlignment GetVerticalAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalAlignmentProperty);
        }

        public static void SetVerticalAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalAlignmentProperty, value);
        }

        /// <summary>
        /// The default is a zero Thickness, so the button touches the container's edge unless a
        /// margin is set.
        /// </summary>
        public static readonly DependencyProperty MarginProperty = DependencyProperty.RegisterAttached(
            "Margin", typeof(Thickness), typeof(MoreButtonHelper), new PropertyMetadata(new Thickness()));

        public static Thickness GetMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(MarginProperty);
        }

        public static void SetMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(MarginProperty, value);
        }

        /// <summary>
        /// Defaults to true, so an element shows its more buttons unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty IsMoreButtonVisibleProperty = DependencyProperty.RegisterAttached(
            "IsMoreButtonVisible", typeof(bool), typeof(MoreButtonHelper), new PropertyMetadata(true));

        public static bool GetIsMoreButtonVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMoreButtonVisibleProperty);
        }

        public static void SetIsMoreButtonVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMoreButtonVisibleProperty, value);
        }
    }
}
