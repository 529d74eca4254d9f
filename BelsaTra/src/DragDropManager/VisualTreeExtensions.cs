/*
 * Extension methods that walk the WPF visual tree through VisualTreeHelper. The ancestor searches
 * climb parents starting above the given object. The descendant search is a lazy depth-first,
 * pre-order enumeration that excludes the start object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BelsaTra;

namespace DragDropManager
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Returns the nearest ancestor assignable to T, so subclasses match. It returns null at
        /// the root.
        /// </summary>
        public static T GetVisualAncestor<T>(this DependencyObject d)
            where T : class
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(d); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                T match = parent as T;
                if (match != null) return match;
            }
            return null;
        }

        /// <summary>
        /// Unlike the generic overload, this needs an exact runtime type: a subclass of type does
        /// not match.
        /// </summary>
        public static DependencyObject GetVisualAncestor(this DependencyObject d, Type type)
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(d); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent.GetType() == type) return parent;
            }
            return null;
        }

        /// <summary>
        /// Returns the first match in depth-first pre-order, or null when none exists. Only the
        /// part of the tree up to that match is walked.
        /// </summary>
        public static T GetVisualDescendent<T>(this DependencyObject d)
            where T : DependencyObject
        {
            return GetVisualDescendents<T>(d).FirstOrDefault();
        }

        public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject d)
            where T : DependencyObject
        {
            int childCount = VisualTreeHelper.GetChildrenCount(d);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(d, i);
                // A matching child is yielded before its own descendants, so nested matches follow
                // their container.
                if (child is T) { yield return (T)child; }
                foreach (T match in GetVisualDescendents<T>(child)) { yield return match; }
            }
        }
    }
}
