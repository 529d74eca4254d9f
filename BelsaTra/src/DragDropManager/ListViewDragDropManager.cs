/*
 * Adds drag-and-drop between items of a WPF ListBox whose items are of one reference type.
 * Pressing the left mouse button records a DragInfo. Moving past the system drag distance builds
 * the drag data and starts a blocking DoDragDrop. While that call runs, the drag-over and drop
 * handlers build DropInfo objects from the same recorded DragInfo. They ask subscribers where a
 * drop may land, move a DropAdorner over the target, auto-scroll near the edges and finally raise
 * OnDrop. The recorded DragInfo lives in a static field, so it is shared by every manager with the
 * same ItemType.
 */
using BelsaTra;
using BelsaTra.Utils;
using BelsaTra.GarmeRix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DragDropManager
{
    /// <summary>
    /// Everything is driven by the handlers that the ListBox setter attaches. ItemType is the
    /// clipboard format of the DataObject, and the drag-enter check tests for that format.
    /// </summary>
    public class ListViewDragDropManager<ItemType> where ItemType : class
    {
        public delegate void OnDropEvent(DropInfo dropInfo);
        public delegate bool SelectedItemDraggable(DragInfo dragInfo);
        /// <summary>
        /// Subscribers return which kind of target the drop is over. If no subscriber is attached,
        /// every position counts as eDropTarget.none and refuses the drop.
        /// </summary>
        public delegate DragInfo.eDropTarget GetDragTarget_event(DropInfo dropInfo);

        /// <summary>
        /// Static in a generic class means one field per closed ItemType. Managers of the same item
        /// type therefore see the same pending drag, which lets a drag started in one list be
        /// dropped in another. It is null whenever no press is pending or the drag has finished.
        /// </summary>
        private static DragInfo m_DragInfo = null;
        /// <summary>
        /// Created on the first accepted drag-over and detached on drag-leave or drop, so at most
        /// one adorner exists per manager.
        /// </summary>
        private DropAdorner dropAdorner;
        private ListBox listBox;
        private string subresourceName;

        public ListViewDragDropManager(ListBox listBox, string subresourceName)
        {
            this.subresourceName = subresourceName;

            // Assigning through the property, not the field, attaches all the mouse and drag
            // handlers.
            ListBox = listBox;

            MultipleDragDrop = false;
        }

        public bool MultipleDragDrop { get; set; }

        public event SelectedItemDraggable IsSelectedItemDraggable;
        public event GetDragTarget_event  GetDragTarget;
        public event OnDropEvent OnDrop;


        /// <summary>
        /// Setting the property moves all seven handlers from the old ListBox to the new one.
        /// Setting null just detaches them, so replacing the list never leaves handlers on both
        /// controls.
        /// </summary>
        public ListBox ListBox
        {
            get { return this.listBox; }
            set
            {
                if (this.listBox != null)
                {
                    this.listBox.PreviewMouseLeftButtonDown -= this.listView_PreviewMouseLeftButtonDown;
                    this.listBox.PreviewMouseLeftButtonUp -= this.listView_PreviewMouseLeftButtonUp;
                    this.listBox.PreviewMouseMove -= this.listView_PreviewMouseMove;

                    this.listBox.PreviewDragOver -= this.listView_PreviewDragOver;
                    this.listBox.PreviewDragLeave -= this.listView_PreviewDragLeave;
                    this.listBox.PreviewDragEnter -= this.listView_PreviewDragEnter;

                    this.listBox.PreviewDrop -= this.listView_PreviewDrop;
                }

                this.listBox = value;

                if (this.listBox != null)
                {
                    // A ListBox without AllowDrop never raises the drag events, so the drop
                    // handlers would never run.
                    if (!this.listBox.AllowDrop)
                        this.listBox.AllowDrop = true;

                    this.listBox.PreviewMouseLeftButtonDown += this.listView_PreviewMouseLeftButtonDown;
                    this.listBox.PreviewMouseLeftButtonUp += this.listView_PreviewMouseLeftButtonUp;
                    this.listBox.PreviewMouseMove += this.listView_PreviewMouseMove;

                    this.listBox.PreviewDragOver += this.listView_PreviewDragOver;
                    this.listBox.PreviewDragLeave += this.listView_PreviewDragLeave;
                    this.listBox.PreviewDragEnter += this.listView_PreviewDragEnter;

                    this.listBox.PreviewDrop += this.listView_PreviewDrop;
                }
            }
        }

        #region calculate first last selection
        /// <summary>
        /// Sums the rendered heights of items start to start+count-1. Any item without a generated
        /// container adds 0.
        /// </summary>
        private double getItemsHeight(int start, int count)
        {
            double itemsHeight = 0;
            for (int loop = start; loop < (start + count); loop++)
            {
                itemsHeight += this.CalculateItemsHeight(loop);
            }
            return itemsHeight;
        }

        private double CalculateItemsHeight(int index)
        {
            ListBoxItem item = this.GetListViewItem(index);
            if (item != null)
            {
                // The synchronous Invoke at Loaded priority waits until the dispatcher has
                // processed queued work of higher priority, including layout. This makes
                // ActualHeight current before it is read.
                item.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(delegate { }));
                return item.ActualHeight;
            }
            else
                return 0.0;
        }
        #endregion calculate first last selection

        /// <summary>
        /// Auto-scrolls by one line when the pointer is inside an edge band. The band is min(2 ×
        /// FontSize, half the viewport height). For example, with FontSize 12 and ActualHeight 300
        /// the band is 24 px, so a pointer 10 px from the bottom scrolls down unless the view is
        /// already at the end. The else-if chain scrolls at most one direction per call, checking
        /// right, left, down and then up.
        /// </summary>
        private static void Scroll(DependencyObject o, DragEventArgs e)
        {
            ScrollViewer scrollHost = o.GetVisualDescendent<ScrollViewer>();
            if (scrollHost != null)
            {
                Point position = e.GetPosition(scrollHost);
                double lineHeight = Math.Min(scrollHost.FontSize * 2, scrollHost.ActualHeight / 2);
                if (position.X >= scrollHost.ActualWidth - lineHeight && scrollHost.HorizontalOffset < scrollHost.ExtentWidth - scrollHost.ViewportWidth)
                    scrollHost.LineRight();
                else if (position.X < lineHeight && scrollHost.HorizontalOffset > 0)
                    scrollHost.LineLeft();
                else if (position.Y >= scrollHost.ActualHeight - lineHeight && scrollHost.VerticalOffset < scrollHost.ExtentHeight - scrollHost.ViewportHeight)
                    scrollHost.LineDown();
                else if (position.Y < lineHeight && scrollHost.VerticalOffset > 0)
                    scrollHost.LineUp();
            }
        }

        #region event handler
        /// <summary>
        /// Releasing the button without a drag discards the pending press, so a later move with no
        /// press cannot start a drag.
        /// </summary>
        private void listView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_DragInfo != null)
            {
                m_DragInfo = null;
            }
        }

        private void listView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the scroll bar must not become an item drag, so no DragInfo is kept.
            if (DropManagerHelper.HitTestScrollBar(sender, e))
                m_DragInfo = null;
            else
            {
                // Note that i pass in the SubResourceName, so i
                // can specify what is to be draggable and what not...
                m_DragInfo = new DragInfo(sender, e, subresourceName);
            }
        }

        private void listView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Both checks are needed: the press must still be held, and it must have started on an
            // item area rather than the scroll bar.
            if (e.LeftButton != MouseButtonState.Pressed) return;
            if (m_DragInfo == null) return;

            Point position = m_DragInfo.DragStartPosition;

            Point currentPosition = e.GetPosition(sender as IInputElement);
            if (Math.Abs(currentPosition.X - position.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(currentPosition.Y - position.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                // If InitializeDrag yields no data or no effects, m_DragInfo stays set and is
                // re-initialised on every further move until the button is released.
                InitializeDrag(m_DragInfo);

                if (m_DragInfo.Effects != DragDropEffects.None && m_DragInfo.Data != null)
                {
                    DataObject dataObject = new DataObject(typeof(ItemType), m_DragInfo.Data);
                    // DoDragDrop does not return until the drop or cancel. The drag-over and drop
                    // handlers therefore run inside this call while m_DragInfo is still valid, and
                    // it is cleared only afterwards.
                    DragDrop.DoDragDrop(m_DragInfo.VisualSource, dataObject, m_DragInfo.Effects);
                    m_DragInfo = null;
                }
            }
        }

        private void listView_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // Data of another format, such as files from outside, is refused here and not passed
            // to the drag-over logic.
            if (!e.Data.GetDataPresent(typeof(ItemType)))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else
                this.listView_PreviewDragOver(sender, e);
        }

        private void listView_PreviewDragLeave(object sender, DragEventArgs e)
        {
            if (this.dropAdorner != null)
            {
                this.dropAdorner.Detatch();
                this.dropAdorner = null;
            }
        }
        
        private void listView_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Without a pending DragInfo from this ItemType, the event is not handled, so WPF's
            // own handling applies.
            if (m_DragInfo == null) return;
            DropInfo dropInfo = new DropInfo(sender, e, m_DragInfo, typeof(ItemType), subresourceName);

            DragOver(dropInfo);

            if (dropInfo.Effects != DragDropEffects.None)
            {
                if (this.dropAdorner == null)
                {
                    // The adorner is bound to the target item seen on the first accepted
                    // drag-over. Later moves only reposition it through UpdateDropAdornerLocation.
                    this.dropAdorner = new DropAdorner(this.listBox, this.listBox.RenderSize, dropInfo.VisualTargetItem);
                }
                
                UpdateDropAdornerLocation(dropInfo);
            }
            e.Effects = dropInfo.Effects;
            e.Handled = true;
            // Scrolling runs on every drag-over, even when the drop is refused, so the user can
            // reach items out of view.
            Scroll((DependencyObject)sender, e);
        }

        

        /// <summary>
        /// The drop is marked handled even when no drag of this type is pending. The adorner is
        /// removed in both cases.
        /// </summary>
        private void listView_PreviewDrop(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = null;
            if (m_DragInfo != null)
            {
                dropInfo = new DropInfo(sender, e, m_DragInfo, typeof(ItemType), subresourceName);
                if (this.OnDrop != null)
                {
                    this.OnDrop(dropInfo);
                }
            }
            e.Handled = true;

            if (this.dropAdorner != null)
            {
                this.dropAdorner.Detatch();
                this.dropAdorner = null;
            }
        }
        #endregion event handler


        #region virtual functions
        public void Drop(DropInfo dropInfo)
        {
        }
        #endregion virtual functions        

        #region helper function
        /// <summary>
        /// Computes the drop effect for the current position. DropTarget is reset to none first, so
        /// a stale answer from an earlier move never lingers. A target other than none gives Copy
        /// when CanAcceptData agrees. Otherwise Effects keeps the value DropInfo was built with.
        /// </summary>
        private void DragOver(DropInfo dropInfo)
        {
            dropInfo.DragInfo.DropTarget = DragInfo.eDropTarget.none;
            if (this.GetDragTarget != null)
            {
                dropInfo.DragInfo.DropTarget = GetDragTarget(dropInfo);
            }
            if (dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.none)
                dropInfo.Effects = DragDropEffects.None;  // No drop!
            else if (DropManagerHelper.CanAcceptData(dropInfo))
                dropInfo.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// Builds the payload. A single selected item is dragged as itself. Several items are
        /// dragged as one list only when MultipleDragDrop is true; otherwise Data is left
        /// unchanged. Copy|Move is offered only when there is data. A subscriber returning false
        /// vetoes the drag outright.
        /// </summary>
        private void InitializeDrag(DragInfo dragInfo)
        {
            if (IsSelectedItemDraggable != null)
            {
                if (!IsSelectedItemDraggable(dragInfo))
                {
                    dragInfo.Effects = DragDropEffects.None;
                    return;
                }
            }
            if (dragInfo.SourceItems != null)
            {
                int selectedItemCount = dragInfo.SourceItems.Cast<object>().Count();
                if (selectedItemCount == 1)
                    dragInfo.Data = dragInfo.SourceItems.Cast<object>().First();
                else if (MultipleDragDrop && selectedItemCount > 1)
                    dragInfo.Data = DropManagerHelper.CreateDynamicallyTypedList(dragInfo.SourceItems);
            }
            dragInfo.Effects = (dragInfo.Data != null) ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Returns null until the generator has produced containers, so heights of unrealised items
        /// count as 0.
        /// </summary>
        private ListBoxItem GetListViewItem(int index)
        {
            if (this.listBox.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;

            return this.listBox.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
        }

        /// <summary>
        /// Two layouts. Over empty space, the adorner covers the part of the ItemsPresenter below
        /// the visible items. Over an item, it covers that item's own size at the item's vertical
        /// position. The two flags passed to UpdatePosition say whether item-level and list-level
        /// targets are allowed.
        /// </summary>
        private void UpdateDropAdornerLocation(DropInfo dropInfo)
        {
            if (this.dropAdorner != null)
            {
                if(dropInfo.DropOnEmptySpace)
                {
                    // Example: ListBox 200 high, presenter 190, three visible items of 20. The
                    // bounds are 190−60 = 130 high, and the top offset is 200−190+60 = 70.
                    int first = this.listBox.GetFirstVisibleIndex();
                    int count = (this.listBox.GetLastVisibleIndex() - first) + 1;
                    double visibleItemsHeight = getItemsHeight(first,count);
                    
                    ItemsPresenter presenter = GUIUtils.FindVisualChild<ItemsPresenter>(listBox);
                    this.dropAdorner.UpdatePosition(dropInfo, dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.both || dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.item_target, dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.both || dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.list_target);
                    this.dropAdorner.SetAdornerBounds(new Rect(new Size(presenter.ActualWidth,presenter.ActualHeight-visibleItemsHeight)),true);
                    this.dropAdorner.SetOffsets(0, this.listBox.ActualHeight - presenter.ActualHeight + visibleItemsHeight);
                }
                else
                {
                    Rect targetItemBounds = new Rect(new Point(0, 0), dropInfo.VisualTargetItem.RenderSize);
                    this.dropAdorner.UpdatePosition(dropInfo, dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.both || dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.item_target, dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.both || dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.list_target);
                    this.dropAdorner.SetAdornerBounds(targetItemBounds, dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.both || dropInfo.DragInfo.DropTarget == DragInfo.eDropTarget.item_target);
                    // Only the Y of the translated point is used, so the adorner sits at the
                    // item's top within the ListBox.
                    this.dropAdorner.SetOffsets(0, dropInfo.VisualTargetItem.TranslatePoint(new Point(5,0), this.listBox).Y);
                }
            }
        }
        #endregion helper function
    }
}
