using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Gives the shortcuts of the menu shown now to the menu and to the element it is attached to,
    /// so they work while that element has the focus. One menu has them at a time.
    /// </summary>
    static class InputBindingsManager
    {
        private static readonly List<Tuple<UIElement, InputBinding>> addedBindings = new List<Tuple<UIElement, InputBinding>>();

        /// <summary>
        /// Replaces the bindings of the previous menu by a KeyBinding for each item of this menu,
        /// at any depth, that has a gesture and a command and passes its related items.
        /// </summary>
        public static void UpdateInputBindings(CommandMenu menu)
        {
            ClearInputBindings();
            if (menu == null)
                return;
            AddInputBindings(menu, menu);
        }

        public static void ClearInputBindings()
        {
            foreach (Tuple<UIElement, InputBinding> added in addedBindings)
                added.Item1.InputBindings.Remove(added.Item2);
            addedBindings.Clear();
        }

        private static void AddInputBindings(CommandMenu menu, CommandMenuItem parent)
        {
            foreach (CommandMenuItem item in parent.Children)
            {
                ICommand command = item.GetCommand();
                KeyGesture gesture = KeyGestureHelper.GetKeyGesture(item.InputGestureText);
                if (command != null && gesture != null && item.PassRelatedItems())
                {
                    Add(menu, item, new KeyBinding(command, gesture));
                    if (menu.RegisteredTarget != null)
                        Add(menu.RegisteredTarget, item, new KeyBinding(command, gesture));
                }
                AddInputBindings(menu, item);
            }
        }

        /// <summary>
        /// The binding follows the item's command parameter, which may change with the related
        /// items after the binding was made.
        /// </summary>
        private static void Add(UIElement element, CommandMenuItem item, InputBinding binding)
        {
            BindingOperations.SetBinding(binding, InputBinding.CommandParameterProperty, new Binding(nameof(item.CommandParameter)) { Source = item });
            element.InputBindings.Add(binding);
            addedBindings.Add(Tuple.Create(element, binding));
        }
    }

    public static class KeyGestureHelper
    {
        /// <summary>
        /// The gesture of a text such as "Ctrl+Shift+S"; null for empty text or text that names no
        /// gesture.
        /// </summary>
        public static KeyGesture GetKeyGesture(string gestureText)
        {
            if (string.IsNullOrEmpty(gestureText))
                return null;
            try
            {
                return new KeyGestureConverter().ConvertFromInvariantString(gestureText) as KeyGesture;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
