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

        /// <summary>
        /// Only the wrapper of the list's OverlayCommandMenu, the menu that TouchMultiSelection
        /// hides, registers the list there, so each list is registered once.
        /// </summary>
        bool isTouchRegistered;

        protected override void Register()
        {
            base.Register();
            ListBox.SelectionChanged += ListBox_SelectionChanged;
            isTouchRegistered = OverlayHelper.GetOverlayCommandMenu(ListBox) == CommandMenu;
            if (isTouchRegistered)
                TouchMultiSelection.Instance.RegisterListBox(ListBox);
        }

        protected override void Unregister()
        {
            base.Unregister();
            ListBox.SelectionChanged -= ListBox_SelectionChanged;
            if (isTouchRegistered)
                TouchMultiSelection.Instance.UnregisterListBox(ListBox);
        }

        /// <summary>
        /// Only the wrapper the menu was shown by last follows its selection. While the menu is
        /// shown, its shortcuts follow the new related items.
        /// </summary>
        void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OverlayHelper.GetCommandMenuWrappers(CommandMenu).LastVisibleWrapper != this)
                return;
            UpdateRelatedItemsTimer.Schedule(() =>
            {
                CommandMenu.RelatedItems = CommandMenu.Target == parent ? GetRelatedItemsOnHide() : GetRelatedItems();
                if (CommandMenu.IsVisible)
                    InputBindingsManager.UpdateInputBindings(CommandMenu);
            });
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
