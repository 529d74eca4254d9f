/*
 * Scrolls a list box to either end through the first ScrollViewer in its visual tree, and does
 * nothing when none exists yet.
 */
using System.Windows.Controls;

namespace BelsaTra.Utils
{
    public static class ListBoxHelper
    {
        public static void ScrollToTop(ListBox listBox)
        {
            GUIUtils.FindVisualChild<ScrollViewer>(listBox)?.ScrollToTop();
        }

        public static void ScrollToBottom(ListBox listBox)
        {
            GUIUtils.FindVisualChild<ScrollViewer>(listBox)?.ScrollToBottom();
        }
    }
}
