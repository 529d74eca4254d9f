/*
 * Adapts the command menu wrapper to an ItemsControl, so the overlay follows the generated item
 * container under the mouse rather than the whole control, and the item for a container is the one
 * the generator maps to it. More buttons are kept per container: they are added or removed by
 * walking the generator's indices, and the walk runs again after each generation pass.
 * ContainerType decides which ancestors of the hit element count as containers; it is
 * ContentPresenter unless a subclass sets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    class CommandMenuItemsControlWrapper : CommandMenuWrapper
    {
        public CommandMenuItemsControlWrapper(ItemsControl itemsControl, CommandMenu commandMenu) : base(itemsControl, commandMenu)
        {
        }

        public Type ContainerType { get; protected set; } = typeof(ContentPresenter);

        public ItemsControl ItemsControl => parent as ItemsControl;

        /// <summary>
        /// Containers generated later, for new items or by scrolling, get their more buttons too.
        /// </summary>
        protected override void Register()
        {
            base.Register();
            ItemsControl.ItemContainerGenerator.StatusChanged += Generator_StatusChanged;
        }

        protected override void Unregister()
        {
            base.Unregister();
            ItemsControl.ItemContainerGenerator.StatusChanged -= Generator_StatusChanged;
        }

        /// <summary>
        /// The pass is deferred to Loaded priority so that newly generated containers are laid out
        /// and have an adorner layer before buttons are attached to them.
        /// </summary>
        void Generator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemsControl.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                parent.Dispatcher.BeginInvoke(new Action(UpdateAllMoreButtons), DispatcherPriority.Loaded);
        }

        protected override FrameworkElement GetHitContainer(MouseEventArgs e)
        {
            var itemsControl = ItemsControl;
            var dependencyObj = itemsControl.InputHitTest(e.GetPosition(itemsControl)) as DependencyObject;
            // Walks up from the element under the mouse to the first ancestor of ContainerType
            // that the generator maps to an item. A presenter inside an item's template is not a
            // container, so it maps to UnsetValue and is passed over.
            return dependencyObj.FindAncestor(i => ContainerType.IsAssignableFrom(i.GetType()) && IsNotNullContainer(itemsControl.ItemContainerGenerator.ItemFromContainer(i))) as FrameworkElement;
        }

        protected override object GetItemFromContainer(FrameworkElement container) => container != null ? ItemsControl.ItemContainerGenerator.ItemFromContainer(container) : null;

        protected override void AddAllMoreButtons()
        {
            // The adorner layer is looked up once, from the first realized container, and reused
            // for all later containers. Without a layer no button can be added, so the whole walk
            // stops.
            bool firstContainerFound = false;
            AdornerLayer layer = null;
            var generator = ItemsControl.ItemContainerGenerator;
            for (int i = 0; i < generator.Items.Count; ++i)
            {
                // Indices whose containers are not realized, for instance under virtualization,
                // give null and are skipped.
                var container = generator.ContainerFromIndex(i) as FrameworkElement;
                if (!IsNotNullContainer(container))
                    continue;
                if (!firstContainerFound)
                {
                    firstContainerFound = true;
                    layer = AdornerLayer.GetAdornerLayer(container);
                    if (layer == null)
                        return;
                }
                UpdateMoreButton(layer, container);
            }
        }

        protected override void RemoveAllMoreButtons()
        {
            var generator = ItemsControl.ItemContainerGenerator;
            for (int i = 0; i < generator.Items.Count; ++i)
            {
                var container = generator.ContainerFromIndex(i) as FrameworkElement;
                if (container == null || container == DependencyProperty.UnsetValue)
                    continue;
                RemoveAdorners<MoreButtonAdorner>(container);
            }
        }

        /// <summary>
        /// ItemFromContainer returns UnsetValue for elements that are not containers, so this test
        /// is applied both to containers and to the items they map to.
        /// </summary>
        static bool IsNotNullContainer(object item) => item != null && item != DependencyProperty.UnsetValue;
    }
}
