using System.Diagnostics;
using System.Windows;
using BelsaTra.BaseServices.DebugUtils;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// Writes the layout notifications of DockPanelEx and UserControlEx to the trace while tracing
    /// is on. It only reads, so layout is the same with tracing on or off.
    /// </summary>
    public static class TracingHelper
    {
        public static void OnChildDesiredSizeChanged(UIElement parent, UIElement child)
        {
            if (ScopedTraceNET.IsEnabled())
                Trace.WriteLine(string.Format("{0}: desired size of {1} changed to {2}", Describe(parent), Describe(child), child.DesiredSize));
        }

        public static void OnPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (ScopedTraceNET.IsEnabled())
                Trace.WriteLine(string.Format("{0}: {1} changed from {2} to {3}", Describe(element), e.Property.Name, e.OldValue, e.NewValue));
        }

        private static string Describe(DependencyObject d)
        {
            return d.GetType().Name + "/" + (d as FrameworkElement)?.Name;
        }
    }
}
