/*
 * Drives in-place editing of one ListBoxItem. The business-logic object decides whether editing
 * may start, and which item and name prefix to use. After the item's next layout pass, this class
 * finds the visible editable element, registers it with the list's edit feature, and focuses and
 * selects the matching inner text box. A five-minute DispatcherTimer cancels an edit that is left
 * open. Both SaveAndExit and Cancel stop the timer and clear the edited item before calling the
 * business logic.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BelsaTra.Utils;
using System.Windows.Controls;
using System.Windows.Input;
using BelsaTra.GarmeRix;

namespace InplaceEditManager
{
    public class ListBoxControlInplaceEdit
    {
        private ListBoxControlInplaceEditBussinesLogic bussinessLogic = null;

        /// <summary>
        /// Item currently in edit mode, or null; IsAlreadyInEditMode compares against it.
        /// </summary>
        private ListBoxItem inplaceTagsEditCtrl_item = null;
        /// <summary>
        /// Name prefix of the InplaceTagsTextBox to focus inside the edited item.
        /// </summary>
        private string inplaceTagsEditCtrl_selectItem;

        private DispatcherTimer inplaceEditTimer = null;

        private ListBoxWithEditableItems listBoxWithEditableItems;
        
        public ListBoxControlInplaceEdit(ListBoxWithEditableItems listBox, ListBoxControlInplaceEditBussinesLogic bussinessLogic)
        {
            listBoxWithEditableItems = listBox;
            this.bussinessLogic = bussinessLogic;
        }

        /// <summary>
        /// Returns false and changes nothing when the business logic refuses. Otherwise it waits
        /// for layout before focusing, because the edit template's elements may not exist yet.
        /// </summary>
        public bool Enter(ListBoxEditItemModeEventArgs e)
        {
            if (bussinessLogic.EnterEdit(e, out inplaceTagsEditCtrl_item, out inplaceTagsEditCtrl_selectItem))
            {
                if (inplaceTagsEditCtrl_item != null) inplaceTagsEditCtrl_item.LayoutUpdated += new EventHandler(inplaceTagsEditCtrl_LayoutUpdated);
                EnterInplaceEditMode(true);
                // Starting the timer again restarts the five-minute countdown, so each new edit
                // gets the full time.
                listBoxEditItemModeTimer(true);

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The timer is stopped even when no edit is active, so a late tick cannot cancel a later
        /// edit.
        /// </summary>
        public void SaveAndExit()
        {
            listBoxEditItemModeTimer(false);
            if (bussinessLogic.IsEditModeActive())
            {
                EnterInplaceEditMode(false);
                bussinessLogic.SaveAndExit();
            }
        }

        public void Cancel()
        {
            listBoxEditItemModeTimer(false);
            if (bussinessLogic.IsEditModeActive())
            {
                EnterInplaceEditMode(false);
                bussinessLogic.CancelEdit();
            }
        }

        private void inplaceEditTimer_Tick(object sender, EventArgs e)
        {
            Cancel();
        }

        private void listBoxEditItemModeTimer(bool start)
        {
            if(start)
            {
                if (inplaceEditTimer == null)
                {
                    inplaceEditTimer = new DispatcherTimer();
                    inplaceEditTimer.Tick += new EventHandler(inplaceEditTimer_Tick);
                }

                // Five minutes; when the interval passes, the tick calls Cancel.
                inplaceEditTimer.Interval = new TimeSpan(0, 5, 0);
                inplaceEditTimer.Start();

            }
            else
            {
                if (inplaceEditTimer != null) inplaceEditTimer.Stop();
            }
        }

        /// <summary>
        /// Runs after a layout pass while an item is set, and unsubscribes itself. The focus work
        /// therefore happens only once per Enter. Unsubscribing with a new delegate works because
        /// delegates to the same target and method compare equal.
        /// </summary>
        private void inplaceTagsEditCtrl_LayoutUpdated(object sender, EventArgs e)
        {
            if (inplaceTagsEditCtrl_item != null)
            {
                DependencyObject defaultEditableElement = GUIUtils.FindVisualDescendant(inplaceTagsEditCtrl_item, searchForVisibleUIEditableElement);
                listBoxWithEditableItems.getListBoxEditItemFeature().setCurrentlyEditedElement(defaultEditableElement as UIElement);

                inplaceTagsEditCtrlSelectTextBox(inplaceTagsEditCtrl_item, inplaceTagsEditCtrl_selectItem);
                inplaceTagsEditCtrl_item.LayoutUpdated -= new EventHandler(inplaceTagsEditCtrl_LayoutUpdated);
            }
        }

        /// <summary>
        /// Cached once, so each search reuses a single delegate.
        /// </summary>
        Predicate<DependencyObject> textBoxByName_predicateSelector = null;
        Predicate<DependencyObject> TextBoxByName_PredicateSelector { get {
            if (textBoxByName_predicateSelector == null)
                textBoxByName_predicateSelector = new Predicate<DependencyObject>(searchForTextBox_ByName);
            return textBoxByName_predicateSelector;
        }}
        string searchByNamePrefix = null;
        /// <summary>
        /// Matches a visible InplaceTagsTextBox of that exact type. Its Name must start with
        /// searchByNamePrefix, and an empty or null prefix matches the first visible one. The
        /// prefix is a field, because the Predicate signature cannot carry it.
        /// </summary>
        private bool searchForTextBox_ByName(DependencyObject dep)
        {
            if (dep != null)
            {
                if (dep.GetType() == typeof(InplaceTagsTextBox) && (dep as InplaceTagsTextBox).IsVisible)
                {
                    if (string.IsNullOrEmpty(searchByNamePrefix))
                        return true;
                    if ((dep as InplaceTagsTextBox).Name.StartsWith(searchByNamePrefix))
                        return true;
                }
            }
            return false;
        }

        Predicate<DependencyObject> textBox_predicateSelector = null;
        Predicate<DependencyObject> TextBox_predicateSelector { get {
            if (textBox_predicateSelector == null)
                textBox_predicateSelector = new Predicate<DependencyObject>(searchForTextBox);
            return textBox_predicateSelector;
        }}
        
        /// <summary>
        /// Matches only a WPFTextBox of that exact type named "textBoxNormal".
        /// </summary>
        private bool searchForTextBox(DependencyObject dep)
        {
            if (dep != null)
            {
                if (dep.GetType() == typeof(WPFTextBox))
                {
                    if ((dep as WPFTextBox).Name == "textBoxNormal")
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Two searches: the visual tree of the item for the named user control, then that
        /// control's logical tree for its inner text box. Focus plus SelectAll lets typing replace
        /// the whole text.
        /// </summary>
        private void inplaceTagsEditCtrlSelectTextBox(ListBoxItem Item, string selectItem)
        {
            if (Item != null && selectItem != null)
            {
                // Must be set before the search, which reads it through the predicate.
                searchByNamePrefix = selectItem;

                DependencyObject ucTextBox = GUIUtils.FindVisualDescendant(Item, TextBoxByName_PredicateSelector);
                if (ucTextBox != null)
                {
                    DependencyObject editableTextBox = GUIUtils.FindVisualDescendant_ByLogicalTree(ucTextBox, TextBox_predicateSelector);
                    if (editableTextBox != null)
                    {
                        TextBox tb = editableTextBox as TextBox;
                        tb.Focus();
                        Keyboard.Focus(tb);
                        tb.SelectAll();
                    }
                }
            }
        }

        private static bool searchForVisibleUIEditableElement(DependencyObject dep)
        {
            if (dep != null)
            {
                // GetInterfaces also lists inherited interfaces, so subclasses of an implementing
                // type match. For example, a visible InplaceTagsTextBox qualifies.
                if (dep.GetType().GetInterfaces().Contains(typeof(UIEditableElement)) && (dep as UIElement).IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With true, the feature receives the item Enter obtained. With false, both the edited
        /// element and the edited item are cleared on the feature.
        /// </summary>
        internal void EnterInplaceEditMode(bool enter)
        {
            if (!enter)
            {
                // hack, hogy a focus reset nehogy visszaallitsa.
                inplaceTagsEditCtrl_item = null;
                listBoxWithEditableItems.getListBoxEditItemFeature().setCurrentlyEditedElement(null);
            }
            listBoxWithEditableItems.getListBoxEditItemFeature().setCurrentlyEditedItem(inplaceTagsEditCtrl_item);
        }

        /// <summary>
        /// Needs a non-null match, so a null item is never reported as being edited even when no
        /// edit is active.
        /// </summary>
        public bool IsAlreadyInEditMode(ListBoxItem item)
        {
            return inplaceTagsEditCtrl_item == item && inplaceTagsEditCtrl_item != null;
        }
    }
}
