using System.Windows;
using System.Windows.Controls;

namespace InplaceEditManager
{
    /// <summary>
    /// A ListBox whose items can be edited in place; the program's list box implements it, and the
    /// edit events come from its ListBox.
    /// </summary>
    public interface ListBoxWithEditableItems
    {
        ListBox getListBox();
        ListBoxEditItemFeature getListBoxEditItemFeature();
    }

    /// <summary>
    /// An element of an item that in-place editing can focus.
    /// </summary>
    public interface UIEditableElement
    {
        UIElement getEditableElement();
    }

    /// <summary>
    /// The program's decisions for in-place editing: whether and where an edit starts, and how it
    /// is saved or cancelled.
    /// </summary>
    public interface ListBoxControlInplaceEditBussinesLogic
    {
        bool EnterEdit(ListBoxEditItemModeEventArgs e, out ListBoxItem item, out string selectItemNamePrefix);
        bool IsEditModeActive();
        void SaveAndExit();
        void CancelEdit();
    }
}
