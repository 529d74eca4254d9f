using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DragDropManager
{
    /// <summary>
    /// Where and what a drag over a list would drop: the target collection, the dragged data, the
    /// container under the pointer and the pointer's place in it.
    /// </summary>
    public class DropInfo
    {
        public enum eDropSourceItemPosition
        {
            before,
            on,
            after
        }

        /// <summary>
        /// Hit-tests the list at the pointer. Over a container, its upper third means before it,
        /// the lower third after it and the middle on it; elsewhere the drop is on empty space,
        /// after the last item. The effects start at None.
        /// </summary>
        public DropInfo(object sender, DragEventArgs e, DragInfo dragInfo, Type dataFormat, string subresourceName)
        {
            DragInfo = dragInfo;
            Data = e.Data.GetDataPresent(dataFormat) ? e.Data.GetData(dataFormat) : null;
            Effects = DragDropEffects.None;

            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl == null)
                return;

            TargetCollection = itemsControl.ItemsSource ?? itemsControl.Items;
            UIElement container = itemsControl.GetItemContainer(itemsControl.InputHitTest(e.GetPosition(itemsControl)) as DependencyObject);
            if (container == null)
            {
                DropOnEmptySpace = true;
                InsertIndex = itemsControl.Items.Count;
                return;
            }

            VisualTargetItem = container;
            InsertIndex = ItemsControl.ItemsControlFromItemContainer(container).ItemContainerGenerator.IndexFromContainer(container);
            double y = e.GetPosition(container).Y;
            double height = container.RenderSize.Height;
            if (y < height / 3)
                DropSourceItemPosition = eDropSourceItemPosition.before;
            else if (y > height * 2 / 3)
            {
                DropSourceItemPosition = eDropSourceItemPosition.after;
                InsertIndex++;
            }
            else
                DropSourceItemPosition = eDropSourceItemPosition.on;
        }

        public DragInfo DragInfo { get; private set; }

        /// <summary>
        /// The target list's ItemsSource, or its Items when it has none.
        /// </summary>
        public IEnumerable TargetCollection { get; private set; }

        /// <summary>
        /// The dragged data in the list's format; null when the drag carries none.
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// The container under the pointer; null over empty space.
        /// </summary>
        public UIElement VisualTargetItem { get; private set; }

        public bool DropOnEmptySpace { get; private set; }

        public eDropSourceItemPosition DropSourceItemPosition { get; private set; }

        /// <summary>
        /// The index at which the dropped items would be inserted.
        /// </summary>
        public int InsertIndex { get; private set; }

        public DragDropEffects Effects { get; set; }
    }
}
