using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BelsaTra.Utils;

namespace DragDropManager
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The item container of itemsControl itself that holds child, past the containers of
        /// lists inside its items; null when child is in none.
        /// </summary>
        public static UIElement GetItemContainer(this ItemsControl itemsControl, DependencyObject child)
        {
            DependencyObject found = child.FindAncestor(d => d == itemsControl || ItemsControl.ItemsControlFromItemContainer(d) == itemsControl);
            return found != itemsControl ? found as UIElement : null;
        }

        /// <summary>
        /// The selected items of a list; the one selected item of a single selector; else none.
        /// </summary>
        public static IEnumerable GetSelectedItems(this ItemsControl itemsControl)
        {
            if (itemsControl is MultiSelector multiSelector)
                return multiSelector.SelectedItems;
            if (itemsControl is ListBox listBox)
                return listBox.SelectedItems;
            if (itemsControl is Selector selector && selector.SelectedItem != null)
                return new[] { selector.SelectedItem };
            return Enumerable.Empty<object>();
        }
    }
}
