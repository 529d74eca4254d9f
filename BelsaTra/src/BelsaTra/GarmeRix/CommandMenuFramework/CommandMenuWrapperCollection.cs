using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// The wrappers of one CommandMenu, one for each element the menu is attached to.
    /// </summary>
    class CommandMenuWrapperCollection
    {
        private readonly Dictionary<FrameworkElement, CommandMenuWrapper> wrappers = new Dictionary<FrameworkElement, CommandMenuWrapper>();

        /// <summary>
        /// Null for an element that has no wrapper.
        /// </summary>
        public CommandMenuWrapper this[FrameworkElement parent]
        {
            get
            {
                CommandMenuWrapper wrapper = null;
                if (parent != null)
                    wrappers.TryGetValue(parent, out wrapper);
                return wrapper;
            }
            set { wrappers[parent] = value; }
        }

        /// <summary>
        /// Drops the element's wrapper; if it showed the overlay last, it is no longer the last.
        /// </summary>
        public void Remove(FrameworkElement parent)
        {
            CommandMenuWrapper wrapper = this[parent];
            if (wrapper == null)
                return;
            wrappers.Remove(parent);
            if (LastVisibleWrapper == wrapper)
                LastVisibleWrapper = null;
        }

        /// <summary>
        /// The wrapper that showed the overlay last.
        /// </summary>
        public CommandMenuWrapper LastVisibleWrapper { get; set; }
    }

    static class CommandMenuWrapperFactory
    {
        /// <summary>
        /// The wrapper that fits the element: one for the items of a ListBox or of another
        /// ItemsControl, else one for the element as a whole.
        /// </summary>
        public static CommandMenuWrapper Create(FrameworkElement parent, CommandMenu commandMenu)
        {
            if (parent is ListBox listBox)
                return new CommandMenuListBoxWrapper(listBox, commandMenu);
            if (parent is ItemsControl itemsControl)
                return new CommandMenuItemsControlWrapper(itemsControl, commandMenu);
            return new CommandMenuWrapper(parent, commandMenu);
        }
    }
}
