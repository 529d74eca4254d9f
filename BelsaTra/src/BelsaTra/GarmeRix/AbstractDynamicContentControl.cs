/*
 * Keeps one child view inside a Grid, chosen by a subclass's SelectView, and chooses again when
 * Condition changes, when the control loads and when its size changes. Each trigger calls
 * UpdateView, which hands UpdateViewImpl to UIDispatcher.BeginInvokeIfNecessary. UpdateViewImpl
 * replaces the grid's children only when the chosen element differs from the first child.
 * CreateView lets subclasses keep one element per type, so switching back shows the same instance
 * again. DoConnect is a hook that runs on load, after the view update has been requested.
 */
using System.Windows;
using System.Windows.Controls;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;

namespace BelsaTra.GarmeRix
{
    public abstract class AbstractDynamicContentControl : Grid
    {

        /// <summary>
        /// Any change of Condition reaches UpdateView through OnPropertyChanged, so a subclass can
        /// read Condition in SelectView to pick its view.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.Register("Condition", typeof(object), typeof(AbstractDynamicContentControl),
                                        new FrameworkPropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Filled lazily by CreateView and never cleared, so each view type is built once per
        /// control and keeps its state while it is not shown.
        /// </summary>
        private Dictionary<Type, UIElement> viewMap = new Dictionary<Type, UIElement>();

        public AbstractDynamicContentControl()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
            Unloaded += new RoutedEventHandler(OnUnloaded);
            SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view update is requested before DoConnect, the subclass hook that runs on every
            // load.
            UpdateView();
            DoConnect();
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Choosing again on resize lets a SelectView that looks at the control's size switch
            // views.
            UpdateView();
        }

        public object Condition
        {
            get { return GetValue(ConditionProperty); }
            set { SetValue(ConditionProperty, value); }
        }

        protected static void OnPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as AbstractDynamicContentControl).UpdateView();
        }

        /// <summary>
        /// Has the EventHandler signature, so subclasses can subscribe it directly to other
        /// objects' events.
        /// </summary>
        protected void UpdateView(object sender, EventArgs args)
        {
            UpdateView();
        }

        protected void UpdateView()
        {
            // The swap itself runs in UpdateViewImpl, passed to
            // UIDispatcher.BeginInvokeIfNecessary as a delegate, so an override of UpdateViewImpl
            // runs from there and not from this caller.
            UIDispatcher.BeginInvokeIfNecessary(new Action(UpdateViewImpl));
        }

        protected virtual void UpdateViewImpl()
        {
            using (new HpcHelperNET(GetType().Name + ".UpdateView"))
            {
                UIElement newView = SelectView();
                // Only the first child is compared, by reference, so returning the same cached
                // instance from CreateView leaves the visual tree untouched.
                UIElement oldView = Children.Count > 0 ? Children[0] : null;
                if (newView != oldView)
                {
                    // newView's ToString becomes part of the trace group name; a null view adds
                    // nothing to it.
                    string groupName = string.Format("{0}.UpdateView_Changed_{1}", GetType().Name, newView);
                    using (new HpcHelperNET(GetType().Name + ".UpdateView_Changed"))
                    {
                        using (new ScopedTraceNET(groupName))
                        {
                            // Clear removes every child, not only the first one, and a null
                            // newView leaves the grid empty.
                            Children.Clear();
                            if (newView != null)
                            {
                                Children.Add(newView);
                            }
                        }
                    }
                }
            }
        }

        protected UIElement CreateView(Type type)
        {
            if (!viewMap.ContainsKey(type))
            {
                // A type that is not a UIElement gives null, and that null is cached too, so later
                // calls return null without creating another instance.
                UIElement item = Activator.CreateInstance(type) as UIElement;
                viewMap[type] = item;
            }
            return viewMap[type];
        }

        protected virtual void DoConnect()
        {
        }

        /// <summary>
        /// Returns the element to show, or null to show nothing; returning the element already
        /// shown causes no change.
        /// </summary>
        protected abstract UIElement SelectView();
    }
}
