/*
 * Adds an attached Autoscroll property that scrolls a ListBox to the top or to its selected item
 * when the property leaves None and again each time ItemsSource is replaced. ItemsSource changes
 * are watched through a DependencyPropertyDescriptor; the scroll then waits for the item container
 * generator to report ContainersGenerated and is posted to the dispatcher at Background priority,
 * so it runs after pending work. A static set records which list boxes have a generator handler
 * pending, so repeated changes add at most one. FocusSelectedItem uses the same
 * wait-for-containers pattern to focus the selected item's container.
 */
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;


namespace BelsaTra.GarmeRix
{
    public static class ListBoxBehaviors
    {
        public static readonly DependencyProperty AutoscrollProperty =
            DependencyProperty.RegisterAttached(
            "AutoScroll",
            typeof(Autoscroll),
            typeof(ListBoxBehaviors),
            new UIPropertyMetadata(Autoscroll.None, OnAutoscrollPropertyChanged));

        /// <summary>
        /// ToSelectedItem falls back to ToTop when nothing is selected.
        /// </summary>
        public enum Autoscroll { None = 0, ToTop = 1, ToSelectedItem = 2 };
        public static Autoscroll GetAutoscroll(DependencyObject dependencyObject)
        {
            return (Autoscroll)dependencyObject.GetValue(AutoscrollProperty);
        }
        public static void SetAutoscroll(DependencyObject dependencyObject, Autoscroll value)
        {
            dependencyObject.SetValue(AutoscrollProperty, value);
        }
        private static void OnAutoscrollPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var listBox = dependencyObject as ListBox;
            if (listBox != null)
            {
                var dpd = DependencyPropertyDescriptor.FromProperty(
                    ItemsControl.ItemsSourceProperty, typeof(ListBox));

                if (dpd != null)
                {
                    // Subscribes only when leaving None and unsubscribes only when returning to
                    // None; switching between ToTop and ToSelectedItem keeps the single
                    // subscription and does not scroll again.
                    if ((Autoscroll)e.OldValue == Autoscroll.None)
                    {
                        dpd.AddValueChanged(listBox, ItemsSourceChanged);
                        // Scrolls at once for the current items, without waiting for an
                        // ItemsSource change.
                        UpdateScrollPosition(listBox);
                    }
                    else if ((Autoscroll)e.NewValue == Autoscroll.None)
                    {
                        dpd.RemoveValueChanged(listBox, ItemsSourceChanged);
                    }
                }
            }
        }
        static void addHandlerCount(string name, int value)
        {
            if (name == null)
                return;
            if (!mapListBox2HandlerCount.ContainsKey(name))
            {
                mapListBox2HandlerCount[name] = 0;
            }
            mapListBox2HandlerCount[name] += value;

            var msg = string.Join(", ", mapListBox2HandlerCount.Select(kv => kv.Key + ":" + kv.Value).ToArray());
            Trace.WriteLine("ListBoxBehaviors.addHandlerCount(" + name + ", " + value + ") => " + msg);
        }
        static Dictionary<string, int> mapListBox2HandlerCount = new Dictionary<string, int>();

        static void addEventHandler(ListBox listBox, EventHandler eventHandler)
        {
            listBox.ItemContainerGenerator.StatusChanged += eventHandler;
            allListboxesThatCurentlyHaveEventHandlers.Add(listBox);
        }

        static void removeEventHandler(ListBox listBox, EventHandler eventHandler)
        {
            listBox.ItemContainerGenerator.StatusChanged -= eventHandler;
            allListboxesThatCurentlyHaveEventHandlers.Remove(listBox);
        }

        /// <summary>
        /// Holds each list box from the moment its generator handler is added until that handler
        /// removes itself.
        /// </summary>
        static HashSet<ListBox> allListboxesThatCurentlyHaveEventHandlers = new HashSet<ListBox>();

        static bool thereIsNoEventHandlerFor(ListBox listBox)
        {
            return !allListboxesThatCurentlyHaveEventHandlers.Contains(listBox);
        }

        private static void ItemsSourceChanged(object sender, EventArgs e)
        {
            var listBox = sender as ListBox;
            // Returns early when a handler is already pending, so several ItemsSource changes
            // before generation finishes end in one scroll.
            if (listBox != null && thereIsNoEventHandlerFor(listBox))
            {
                EventHandler eventHandler = null;
                eventHandler = (a, b) =>
                {
                    if (listBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        // The handler removes itself on the first ContainersGenerated status, so
                        // later status changes do not scroll again.
                        removeEventHandler(listBox, eventHandler);
                        UpdateScrollPosition(listBox);
                    }
                };
                addEventHandler(listBox, eventHandler);
            }
        }

        private static void UpdateScrollPosition(ListBox listBox)
        {
            var autoscroll = GetAutoscroll(listBox);
            if (autoscroll == Autoscroll.ToSelectedItem)
            {
                if (listBox.SelectedItem != null)
                {
                    UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            // The index is looked up when the posted action runs, so it reflects
                            // Items at that time; IndexOf gives -1 if the selected item is no
                            // longer in Items.
                            var index = listBox.Items.IndexOf(listBox.SelectedItem);
                            listBox.SetFirstVisibleIndex(index);
                        }));
                }
                else
                {
                    autoscroll = Autoscroll.ToTop;
                }
            }
            if (autoscroll == Autoscroll.ToTop)
            {
                // The null-conditional skips the scroll when FindVisualChild returns no
                // ScrollViewer.
                UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => GUIUtils.FindVisualChild<ScrollViewer>(listBox)?.ScrollToTop()));
            }

        }

        public static void FocusSelectedItem(ListBox listBox)
        {
            if (listBox != null)
            {
                // Until containers exist, ContainerFromItem cannot find the selected item's
                // container, so the call re-runs itself once the generator reports
                // ContainersGenerated, removing its one-shot handler first.
                if (listBox.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                {
                    EventHandler eventHandler = null;

                    eventHandler = (a, b) =>
                    {
                        if (listBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            listBox.ItemContainerGenerator.StatusChanged -= eventHandler;
                            FocusSelectedItem(listBox);
                        }
                    };
                    listBox.ItemContainerGenerator.StatusChanged += eventHandler;
                }
                else
                {
                    UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        var focusScope = FocusManager.GetFocusScope(listBox);
                        // The list box is focused in its focus scope first, so focus stays on the
                        // list when the selected item has no container, for example when nothing
                        // is selected.
                        FocusManager.SetFocusedElement(focusScope, listBox);

                        var focusElement = listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem) as ListBoxItem;
                        if (focusElement != null)
                        {
                            FocusManager.SetFocusedElement(focusScope, focusElement);
                        }
                    }));
                }
            }
        }

    }
}
