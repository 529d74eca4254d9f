using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Helpers for the visual and logical trees, the application's resources and bindings.
    /// </summary>
    public static class GUIUtils
    {
        /// <summary>
        /// Returns d itself or its nearest ancestor that matches the predicate, or null; d may be
        /// null. The walk follows the visual parents and takes the logical parent where there is no
        /// visual one, as for a Run inside a TextBlock. An adorner's visual parent is its adorner
        /// layer, so an element hosted in an adorner finds that adorner on the way up.
        /// </summary>
        public static DependencyObject FindAncestor(this DependencyObject d, Func<DependencyObject, bool> predicate)
        {
            while (d != null && !predicate(d))
                d = VisualParent(d) ?? LogicalTreeHelper.GetParent(d);
            return d;
        }

        /// <summary>
        /// The nearest T from d upwards, d included, that passes the predicate when one is given.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject d, Func<DependencyObject, bool> predicate = null) where T : DependencyObject
        {
            return FindAncestor(d, o => o is T && (predicate == null || predicate(o))) as T;
        }

        /// <summary>
        /// d itself or its nearest ancestor that is a T; null for a null d. The walk is
        /// FindAncestor's, so it climbs out of inline content, such as a Run that a hit test
        /// returns, through the logical parent.
        /// </summary>
        public static T FindVisualAncestorByType<T>(DependencyObject d) where T : DependencyObject
        {
            return FindAncestor<T>(d);
        }

        /// <summary>
        /// True when parent is child itself or one of its visual ancestors.
        /// </summary>
        public static bool IsVisualChildOf(DependencyObject child, DependencyObject parent)
        {
            for (DependencyObject d = child; d != null; d = VisualParent(d))
            {
                if (d == parent)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first visual descendant of parent, depth first, that is a T, or null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindVisualDescendant(parent, d => d is T) as T;
        }

        /// <summary>
        /// The first visual descendant of root, depth first, that matches, or null.
        /// </summary>
        public static DependencyObject FindVisualDescendant(DependencyObject root, Predicate<DependencyObject> match)
        {
            return FindDescendant(root, match, VisualChildren);
        }

        /// <summary>
        /// The same search over the logical tree, which reaches the named parts of a UserControl.
        /// </summary>
        public static DependencyObject FindVisualDescendant_ByLogicalTree(DependencyObject root, Predicate<DependencyObject> match)
        {
            return FindDescendant(root, match, d => LogicalTreeHelper.GetChildren(d).OfType<DependencyObject>());
        }

        /// <summary>
        /// Hit-tests the cursor's screen position against e; false for a null element or one that is
        /// not shown in a window.
        /// </summary>
        public static bool IsMouseReallyOver(FrameworkElement e)
        {
            if (e == null || PresentationSource.FromVisual(e) == null)
                return false;

            Win32Structures.POINT cursorPos;
            if (!User32.GetCursorPos(out cursorPos))
                return false;

            return e.InputHitTest(e.PointFromScreen(new Point(cursorPos.x, cursorPos.y))) != null;
        }

        /// <summary>
        /// A binding to the property dp of source; a null source binds to null.
        /// </summary>
        public static Binding GetControlBinding(DependencyProperty dp, object source)
        {
            return new Binding { Source = source, Path = new PropertyPath(dp) };
        }

        /// <summary>
        /// Looks the key up in dict when one is given, then in the application's resources; null
        /// when it is in neither.
        /// </summary>
        public static object GetResource(string key, ResourceDictionary dict = null)
        {
            return dict?[key] ?? Application.Current?.TryFindResource(key);
        }

        public static void SetResource(string key, object value)
        {
            Application.Current.Resources[key] = value;
        }

        public static double GetDoubleResource(string key, double defaultValue)
        {
            return GetResource(key) as double? ?? defaultValue;
        }

        /// <summary>
        /// Loads fileName from the assembly's resources and merges it into the application's
        /// resources, where it stays until the caller removes it again.
        /// </summary>
        public static ResourceDictionary LoadResourceDictionary(string assemblyName, string fileName)
        {
            ResourceDictionary dictionary = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/" + assemblyName + ";component/" + fileName, UriKind.Absolute)
            };
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
            return dictionary;
        }

        /// <summary>
        /// The index of the item whose container holds focused, or -1. level receives how many
        /// visual steps lead down from that container to focused.
        /// </summary>
        public static int FindIndexFromContainer(ItemContainerGenerator generator, UIElement focused, ref int level)
        {
            level = 0;
            for (DependencyObject d = focused; d != null; d = VisualParent(d), level++)
            {
                int index = generator.IndexFromContainer(d);
                if (index >= 0)
                    return index;
            }
            level = 0;
            return -1;
        }

        /// <summary>
        /// A deep copy made through XAML, so one element can be shown in several places.
        /// </summary>
        public static T XamlClone<T>(this T source) where T : class
        {
            return source == null ? null : (T)XamlReader.Parse(XamlWriter.Save(source));
        }

        private static DependencyObject VisualParent(DependencyObject d)
        {
            return d is Visual || d is Visual3D ? VisualTreeHelper.GetParent(d) : null;
        }

        private static IEnumerable<DependencyObject> VisualChildren(DependencyObject d)
        {
            if (!(d is Visual || d is Visual3D))
                yield break;
            int count = VisualTreeHelper.GetChildrenCount(d);
            for (int i = 0; i < count; i++)
                yield return VisualTreeHelper.GetChild(d, i);
        }

        private static DependencyObject FindDescendant(DependencyObject root, Predicate<DependencyObject> match, Func<DependencyObject, IEnumerable<DependencyObject>> children)
        {
            if (root == null)
                return null;

            foreach (DependencyObject child in children(root))
            {
                if (match(child))
                    return child;
                DependencyObject found = FindDescendant(child, match, children);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
