/*
 * Context menu whose IsOpen coercion holds it open while both StaysOpen and a flag set through
 * setMustStayOpen are true. closeContextMenu clears the flag first and then closes the menu.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarmeRix
{
    public class ContextMenu_StaysOpen : ContextMenu
    {
        static ContextMenu_StaysOpen()
        {
            // Keeps the default of false and adds CoerceIsOpen, which runs on every attempt to
            // change IsOpen.
            IsOpenProperty.OverrideMetadata(typeof(ContextMenu_StaysOpen),
                new FrameworkPropertyMetadata(false, (PropertyChangedCallback)null, CoerceIsOpen));
        }

        static object CoerceIsOpen(DependencyObject d, object basevalue)
        {
            ContextMenu_StaysOpen contextMenu = (ContextMenu_StaysOpen)d;
            // Both conditions are needed; either one alone lets the requested value through.
            if (contextMenu.StaysOpen && contextMenu.mustStayOpen)
            {
                return true;
            }
            return basevalue;
        }

        private bool mustStayOpen = false;
        public void setMustStayOpen(bool stayOpen)
        {
            mustStayOpen = stayOpen;
        }

        public void closeContextMenu()
        {
            // The flag must be cleared first, or the coercion would turn the IsOpen = false below
            // back into true.
            mustStayOpen = false;
            this.IsOpen = false;
        }
    }
}
