using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Wrapper for a ListBox. The menu acts on the selection when the hovered item is part of it,
    /// else on the hovered item. When the overlay hides, the menu stays on the list and its
    /// selection, and follows the selection as it changes.
    /// </summary>
    class CommandMenuListBoxWrapper : CommandMenuItemsControlWrapper
    {
        public CommandMenuListBoxWrapper(ListBox listBox, CommandMenu commandMenu) : base(listBox, commandMenu)
        {
            ContainerType = typeof(ListBoxItem);
        }

        public ListBox ListBox => parent as ListBox;

        protected override void Register()
        {
            base.Register();
            ListBox.SelectionChanged += ListBox_SelectionChanged;
            TouchMultiSelection.Instance.RegisterListBox(ListBox);
        }

        protected override void Unregister()
        {
            base.Unregister();
            ListBox.SelectionChanged -= ListBox_SelectionChanged;
            TouchMultiSelection.Instance.UnregisterListBox(ListBox);
        }

        /// <summary>
        /// Only the wrapper the menu was shown by last follows its selection.
        /// </summary>
        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OverlayHelper.GetCommandMenuWrappers(CommandMenu).LastVisibleWrapper != this)
                return;
            UpdateRelatedItemsTimer.Schedule(() =>
                CommandMenu.RelatedItems = CommandMenu.Target == parent ? GetRelatedItemsOnHide() : GetRelatedItems());
        }

        protected override List<object> GetRelatedItems()
        {
            object item = GetItemFromContainer(AdornedElement);
            if (item == null || item == DependencyProperty.UnsetValue || ListBox.SelectedItems.Contains(item))
                return GetRelatedItemsOnHide();
            return new List<object> { item };
        }

        protected override List<object> GetRelatedItemsOnHide() => ListBox.SelectedItems.Cast<object>().ToList();

        protected override FrameworkElement GetTargetOnHide() => parent;
    }
}
