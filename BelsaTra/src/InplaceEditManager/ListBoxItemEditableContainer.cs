/*
 * Turns clicks and keys on a ListBox into bubbling EditItemMode routed events that ask listeners
 * to enter, save or cancel in-place editing of an item. ListBoxEditItemFeature attaches its
 * handlers in one of two modes. A qualifying single left click starts a 100 ms DispatcherTimer
 * that counts up to the system double-click time. When that time is reached, EnterEdit is raised
 * only if no double click on the same item came in between. F2, Enter, Escape, selection changes,
 * clicks on empty space and focus leaving the edited element raise EnterEdit, SaveAndExit or
 * CancelEdit. The class never sets the edit state itself; it learns it through the public
 * setCurrentlyEditedItem and setCurrentlyEditedElement, and RaiseEvent drops raises that happen
 * while another one is running.
 */
using InplaceEditManager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BelsaTra.Utils;

namespace InplaceEditManager
{
    /// <summary>
    /// Carries the wrapper list box, the clicked container, the name of the clicked TextBlock, the
    /// click position relative to that item, and the requested action.
    /// </summary>
    public class ListBoxEditItemModeEventArgs : RoutedEventArgs
    {
        private ListBoxWithEditableItems listBoxWithEditableItems;
        private string itemName;
        private ListBoxItem clickItem;
        private Point clickPosition;
        private EditEventAction eventAction;

        /// <summary>
        /// The routed source is the ListBox returned by the wrapper's getListBox.
        /// </summary>
        public ListBoxEditItemModeEventArgs(RoutedEvent routedEvent, ListBoxWithEditableItems listBoxWithEditableItems)
            : base(routedEvent, listBoxWithEditableItems.getListBox())
        {
            ListBoxWithEditableItems = listBoxWithEditableItems;
        }

        public ListBoxWithEditableItems ListBoxWithEditableItems
        {
            get { return listBoxWithEditableItems; }
            set { listBoxWithEditableItems = value; }
        }

        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        public ListBoxItem ClickItem
        {
            get { return clickItem; }
            set { clickItem = value; }
        }

        public Point ClickPosition
        {
            get { return clickPosition; }
            set { clickPosition = value; }
        }

        public EditEventAction EventAction
        {
            get { return eventAction; }
            set { eventAction = value; }
        }

        /// <summary>
        /// NoAction also serves as the idle marker for RaiseEvent's re-entrancy guard.
        /// </summary>
        public enum EditEventAction
        {
            NoAction,
            EnterEdit,
            SaveAndExit,
            CancelEdit
        }
    }

    public class ListBoxEditItemFeature
    {
        public delegate void ListBoxEditItemModeEventHandler(object sender, ListBoxEditItemModeEventArgs e);

        /// <summary>
        /// The event is raised on the list box and bubbles, so handlers on its ancestors see it
        /// too.
        /// </summary>
        public static readonly RoutedEvent ListBoxEditItemModeEvent = EventManager.RegisterRoutedEvent("EditItemMode",
            RoutingStrategy.Bubble, typeof(ListBoxEditItemModeEventHandler), typeof(ListBox));

        /// <summary>
        /// Holds the action being raised while listeners run; anything other than NoAction blocks a
        /// nested raise.
        /// </summary>
        private ListBoxEditItemModeEventArgs.EditEventAction eventInProgress = ListBoxEditItemModeEventArgs.EditEventAction.NoAction;

        private ListBox listBox;
        private Point clickOnPosition;
        private System.Windows.Threading.DispatcherTimer doubleClickTimer;
        /// <summary>
        /// Recorded in the preview press, before that press can move focus, so a click on a list
        /// without keyboard focus does not start an edit.
        /// </summary>
        private bool isKeyboardFocused = false;

        /// <summary>
        /// Null means no edit is in progress; the save and cancel paths raise only when this is
        /// set.
        /// </summary>
        private ListBoxItem currentlyEditedItem = null;
        private UIElement currentlyEditedElement = null;
        private UIElement editElement = null;

        /// <summary>
        /// Set by the double-click handler, then read and reset when the timer reaches the
        /// double-click time.
        /// </summary>
        private bool isDoubleClick = false;
        /// <summary>
        /// Elapsed time of the pending click, counted in 100 ms timer ticks.
        /// </summary>
        private int milliseconds = 0;
        private String itemName = null;
        private ListBoxItem clickOnItem = null;

        /// <summary>
        /// Text-block mode leaves the start of an edit to TextBlockMouseLeftButtonDown; the other
        /// mode starts it from the list's own left press.
        /// </summary>
        public ListBoxEditItemFeature(ListBox listBox, bool identifyTextBlockMode)
        {
            this.listBox = listBox;
            if (identifyTextBlockMode)
                EnableIdentifyTextBlockMode();
            else
                EnableClickPositionMode();
        }

        ListBoxItem getCurrentlyEditedItem()
        {
            return currentlyEditedItem;
        }

        /// <summary>
        /// A non-null container item is told true. Passing null tells the previous item false when
        /// it is a container. Either way the item is then stored.
        /// </summary>
        public void setCurrentlyEditedItem(ListBoxItem item)
        {
            if (item != null
                && item is ListBoxItemEditableContainer)
                ((item as ListBoxItemEditableContainer)).childEntersInEditMode(true);
            else if (currentlyEditedItem != null
                        && currentlyEditedItem is ListBoxItemEditableContainer)
                ((currentlyEditedItem as ListBoxItemEditableContainer)).childEntersInEditMode(false);

            currentlyEditedItem = item;
        }

        /// <summary>
        /// Moves the LostKeyboardFocus subscription so that only the current element is watched;
        /// passing the same element again returns early and avoids a second subscription.
        /// </summary>
        public void setCurrentlyEditedElement(UIElement element)
        {
            if (currentlyEditedElement == element)
                return;

            if (element != null)
            {
                if (currentlyEditedElement != null)
                    currentlyEditedElement.LostKeyboardFocus -= editElement_LostKeyboardFocus;

                element.LostKeyboardFocus += editElement_LostKeyboardFocus;
            }
            else
            {
                if (currentlyEditedElement != null)
                    currentlyEditedElement.LostKeyboardFocus -= editElement_LostKeyboardFocus;
            }

            currentlyEditedElement = element;
        }

        /// <summary>
        /// Adding or removing a handler goes straight to the list box's routed handlers for
        /// ListBoxEditItemModeEvent.
        /// </summary>
        public event ListBoxEditItemModeEventHandler EditItemMode
        {
            add { listBox.AddHandler(ListBoxEditItemModeEvent, value); }
            remove { listBox.RemoveHandler(ListBoxEditItemModeEvent, value); }
        }

        private void EnableIdentifyTextBlockMode()
        {
            /* For TextBlock in mode segment */

            listBox.AddHandler(ListBox.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseLeftButtonDown_TextBlockMode), true);
            // Every handler is added with handledEventsToo set, so presses and keys are seen even
            // after an item marks them handled.
            listBox.AddHandler(ListBox.PreviewMouseRightButtonDownEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseRightButtonDown_TextBlockMode), true);

            listBox.AddHandler(ListBox.PreviewMouseDoubleClickEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseDoubleClick), true);
            listBox.AddHandler(ListBox.PreviewKeyDownEvent, new KeyEventHandler(WPFListBox_PreviewKeyDown), true);

            listBox.SelectionChanged += new SelectionChangedEventHandler(WPFListBox_OnSelectionChanged);

            doubleClickTimer = new System.Windows.Threading.DispatcherTimer();
            // The timer ticks every 100 ms; DoubleClickTimerElapsed adds up the ticks instead of
            // relying on a single interval.
            doubleClickTimer.Interval = TimeSpan.FromMilliseconds(100);
            doubleClickTimer.Tick += DoubleClickTimerElapsed;
        }

        private void EnableClickPositionMode()
        {
            /* For selection and editing by textBox entire itemList */

            listBox.AddHandler(ListBox.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseLeftButtonDown_ClickMouseMode), true);
            // Both modes share the right-press handler, which only stops a pending click.
            listBox.AddHandler(ListBox.PreviewMouseRightButtonDownEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseRightButtonDown_TextBlockMode), true);

            listBox.AddHandler(ListBox.PreviewMouseDoubleClickEvent, new MouseButtonEventHandler(WPFListBox_PreviewMouseDoubleClick), true);
            listBox.AddHandler(ListBox.PreviewKeyDownEvent, new KeyEventHandler(WPFListBox_PreviewKeyDown), true);
            listBox.SelectionChanged += new SelectionChangedEventHandler(WPFListBox_OnSelectionChanged);

            doubleClickTimer = new System.Windows.Threading.DispatcherTimer();
            doubleClickTimer.Interval = TimeSpan.FromMilliseconds(100); // 100 ms
            doubleClickTimer.Tick += DoubleClickTimerElapsed;
        }

        /// <summary>
        /// Public entry for text-block mode, where the sender must be a TextBlock whose Name
        /// becomes itemName. It relies on isKeyboardFocused from the preview press. A click off any
        /// item during an edit raises CancelEdit.
        /// </summary>
        public void TextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            clickOnItem = getListboxItem(e);

            if (clickOnItem != null
                && clickOnItem.IsSelected
                && isKeyboardFocused
                && listBox.SelectedItems.Count == 1)
            {
                itemName = (sender as TextBlock).Name;
                doubleClickTimer.Start();
            }
            else if (clickOnItem == null
                        && getCurrentlyEditedItem() != null)
            {
                RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.CancelEdit);
            }
        }

        // Find the name of a Text Block if one is clicked.
        protected String getTextBlockName(System.Windows.RoutedEventArgs e)
        {
            // Text elements such as Run are not Visuals, so the walk climbs logical parents until
            // the search can start from a Visual.
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            while (originalSource != null && originalSource is System.Windows.Documents.Inline && !(originalSource is System.Windows.Media.Visual))
            {
                originalSource = System.Windows.LogicalTreeHelper.GetParent(originalSource);
            }
            System.Windows.Controls.TextBlock textBlock = GUIUtils.FindVisualAncestorByType<TextBlock>(originalSource);
            // Null when the click was not inside a TextBlock.
            return textBlock != null ? textBlock.Name : null;
        }

        protected bool IsEditAllowed(ListBoxItem item)
        {
            // Editing is allowed when the clicked item is the only selection and is not already
            // being edited.
            return clickOnItem.IsSelected && listBox.SelectedItems.Count == 1 && (clickOnItem != getCurrentlyEditedItem());
        }

        // For TextBlock in mode segment
        private void WPFListBox_PreviewMouseLeftButtonDown_TextBlockMode(object sender, MouseButtonEventArgs e)
        {
            StopPendingClick();
            clickOnItem = getListboxItem(e); // This feature event can get fired, also if we click not on any item (at the end of list)
            isKeyboardFocused = (clickOnItem != null && clickOnItem.IsKeyboardFocused) || listBox.IsKeyboardFocused;

            // Clicking empty list space while an item is being edited saves and leaves the edit.
            if ((clickOnItem == null) && (getCurrentlyEditedItem() != null))
            {
                RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.SaveAndExit);
            }
        }

        private void WPFListBox_PreviewMouseRightButtonDown_TextBlockMode(object sender, MouseButtonEventArgs e)
        {
            // A right press cancels any pending single click, so it cannot lead to an edit.
            doubleClickTimer.Stop();
        }

        /// <summary>
        /// A new press ends the single click still waiting on the timer, so that click cannot
        /// enter edit mode for the item of this press. A press that starts an edit starts the timer
        /// again; a double click is already marked before this runs.
        /// </summary>
        private void StopPendingClick()
        {
            doubleClickTimer.Stop();
            milliseconds = 0;
        }

        private void WPFListBox_PreviewMouseLeftButtonDown_ClickMouseMode(object sender, MouseButtonEventArgs e)
        {
            StopPendingClick();
            clickOnItem = getListboxItem(e); // This feature event can get fired, also if we click not on any item (at the end of list)
            isKeyboardFocused = (clickOnItem != null && clickOnItem.IsKeyboardFocused) || listBox.IsKeyboardFocused;

            // Presses on a button inside the item do not start editing, nor do presses while the
            // list lacked focus.
            if ((clickOnItem != null)
                    && IsEditAllowed(clickOnItem)
                    && isKeyboardFocused
                    && !isFromButton(e))
            {
                // Null when the press was not on a TextBlock.
                itemName = getTextBlockName(e);  // We allow clicks only from TextBlock (name of module)

                // Stored relative to the item, not the list, and passed on with EnterEdit.
                clickOnPosition = e.MouseDevice.GetPosition(clickOnItem);
                doubleClickTimer.Start();
            }
            else if ((clickOnItem == null) && (getCurrentlyEditedItem() != null))
            {
                RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.SaveAndExit);
            }
        }

        private void WPFListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            /* If clicked on the same item like before double click*/
            if (clickOnItem == getListboxItem(e))
                isDoubleClick = true;

            /* Do not stop timer if mouse double click is out */
        }

        private void WPFListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                // F2 reuses whatever itemName and clickOnPosition remain from the last click;
                // after a timer expiry itemName is null.
                if (listBox.SelectedItems.Count == 1)
                {
                    var selectedItem = listBox.SelectedItem;
                    clickOnItem = listBox.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;

                    if (getCurrentlyEditedItem() != clickOnItem)
                    {
                        RaiseEvent(clickOnItem, itemName, clickOnPosition, 
                            ListBoxEditItemModeEventArgs.EditEventAction.EnterEdit);
                        // The key is marked handled only when an event was raised, so other F2,
                        // Escape and Enter handlers still see the key otherwise.
                        e.Handled = true;
                    }
                }
            }
            else if (e.Key == Key.Escape)
            {
                if (getCurrentlyEditedItem() != null)
                {
                    RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.CancelEdit);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Enter)
            {
                if (getCurrentlyEditedItem() != null)
                {
                    RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.SaveAndExit);
                    e.Handled = true;
                }
            }
        }

        private void WPFListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change of selection during an edit saves it.
            if (getCurrentlyEditedItem() != null)
            {
                RaiseEvent(null, null, clickOnPosition, ListBoxEditItemModeEventArgs.EditEventAction.SaveAndExit);
            }
        }

        private void DoubleClickTimerElapsed(object sender, EventArgs e)
        {
            // Time is counted from ticks, not from a clock. For example, a double-click time of
            // 500 ms is reached on the fifth tick.
            milliseconds = milliseconds + 100; // DoubleClickTimer goes every 100 milliseconds

            if (milliseconds >= System.Windows.Forms.SystemInformation.DoubleClickTime)
            {
                doubleClickTimer.Stop();

                // Only a single click enters edit, and only for an item that is not already being
                // edited.
                if (!isDoubleClick) // Simle click -> Edit item
                {
                    if (getCurrentlyEditedItem() != clickOnItem)
                    {
                        RaiseEvent(clickOnItem, itemName, clickOnPosition, 
                            ListBoxEditItemModeEventArgs.EditEventAction.EnterEdit);
                    }
                }

                // The click state is cleared so the next press starts fresh.
                isDoubleClick = false;
                milliseconds = 0;
                clickOnItem = null;
                itemName = null;
            }
        }

        private void editElement_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A focus change with no new focus target does nothing.
            if (e.NewFocus != null)
            {
                BelsaTra.GarmeRix.WPFTextBox editElement = null;

                // Check if dragging inside ContextMenu
                if (e.NewFocus is ContextMenu)
                {
                    UIElement contextMenuTarget = (e.NewFocus as ContextMenu).PlacementTarget;

                    if (contextMenuTarget is BelsaTra.GarmeRix.WPFTextBox)
                        editElement = contextMenuTarget as BelsaTra.GarmeRix.WPFTextBox;
                }
                // Do not exit from edit mode when dragging from listBox to textBox or in textBox
                else if (e.NewFocus is BelsaTra.GarmeRix.WPFTextBox)
                    editElement = e.NewFocus as BelsaTra.GarmeRix.WPFTextBox;

                // Focus moving to a WPFTextBox inside the edited element, or to that text box's
                // context menu, keeps the edit open.
                if (editElement != null)
                {
                    if (GUIUtils.IsVisualChildOf(editElement, sender as DependencyObject))
                        return;
                }

                // Other focus moves save the edit, but only when the element sits inside a
                // ListBox.
                ListBox newListBox = GUIUtils.FindVisualAncestorByType<ListBox>(sender as DependencyObject);
                if (newListBox != null)
                {
                    if (getCurrentlyEditedItem() != null)
                    {
                        RaiseEvent(null, null, clickOnPosition, 
                            ListBoxEditItemModeEventArgs.EditEventAction.SaveAndExit);
                    }
                }
            }
        }

        private void RaiseEvent(ListBoxItem item, string name, Point position, ListBoxEditItemModeEventArgs.EditEventAction editEvent)
        {
            // A listener that changes selection while handling SaveAndExit triggers
            // OnSelectionChanged. That nested SaveAndExit is dropped here because eventInProgress
            // is still set.
            if (eventInProgress == ListBoxEditItemModeEventArgs.EditEventAction.NoAction)
            {
                eventInProgress = editEvent;
                // The list box is passed as ListBoxWithEditableItems, the type whose getListBox
                // supplies the event's source.
                ListBoxEditItemModeEventArgs newArgs = new ListBoxEditItemModeEventArgs(ListBoxEditItemModeEvent, listBox as ListBoxWithEditableItems);
                newArgs.ClickItem = item;
                newArgs.ItemName = name;
                newArgs.ClickPosition = position;
                newArgs.EventAction = editEvent;
                listBox.RaiseEvent(newArgs);
                eventInProgress = ListBoxEditItemModeEventArgs.EditEventAction.NoAction;
            }
        }

        protected ListBoxItem getListboxItem(RoutedEventArgs e)
        {
            // The same logical-to-visual walk as getTextBlockName; the result is null for presses
            // on empty space below the items.
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            while (originalSource != null && originalSource is System.Windows.Documents.Inline && !(originalSource is System.Windows.Media.Visual))
            {
                originalSource = System.Windows.LogicalTreeHelper.GetParent(originalSource);
            }
            return GUIUtils.FindVisualAncestorByType<ListBoxItem>(originalSource);
        }

        protected bool isFromButton(RoutedEventArgs e)
        {
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            while (originalSource != null && originalSource is System.Windows.Documents.Inline && !(originalSource is System.Windows.Media.Visual))
            {
                originalSource = System.Windows.LogicalTreeHelper.GetParent(originalSource);
            }
            System.Windows.Controls.Primitives.ButtonBase button =
                GUIUtils.FindVisualAncestorByType<System.Windows.Controls.Primitives.ButtonBase>(originalSource);

            // Any ButtonBase ancestor counts, so toggle buttons and check boxes inside the item
            // are included.
            return button != null;
        }
    }

    /// <summary>
    /// An item container that is told when one of its children enters or leaves in-place editing.
    /// </summary>
    public interface ListBoxItemEditableContainer
    {
        /// <summary>
        /// Called with true when a child starts editing, and with false when
        /// setCurrentlyEditedItem(null) ends the edit.
        /// </summary>
        void childEntersInEditMode(bool edit);
    }
}
