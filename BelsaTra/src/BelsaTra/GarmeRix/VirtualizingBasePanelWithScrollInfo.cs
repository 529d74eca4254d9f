/*
 * Scrolling virtualizing panel base: subclasses lay out every item in panel coordinates and report
 * the extent, visible ranges and child positions, and this class keeps the viewport, extent and
 * offset for a ScrollViewer. MeasureOverride refreshes the viewport and extent, realizes the
 * containers of the extended visible range in item order and removes the rest. ArrangeOverride
 * places them through the subclass and then moves the whole panel by the negative offset through
 * its render transform. Offsets are clamped to the scrollable range each time they are set or the
 * extent changes, and item changes make the subclass lay everything out again.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// Virtualizing panel that scrolls vertically by itself. Subclasses lay the items out in panel
    /// coordinates; this base realizes the containers of the visible range, removes the others and
    /// shows the layout shifted by the scroll offset.
    /// </summary>
    public abstract class VirtualizingBasePanelWithScrollInfo : VirtualizingBasePanel, IScrollInfo
    {
        /// <summary>
        /// Scrolling is done by drawing the panel shifted, not by moving children: ArrangeChild
        /// always gets panel coordinates.
        /// </summary>
        private readonly TranslateTransform offsetTransform = new TranslateTransform();
        private Size extent = new Size(0, 0);
        private Size viewport = new Size(0, 0);
        /// <summary>
        /// Both coordinates are kept between 0 and extent minus viewport in that axis by Clamp.
        /// </summary>
        private Point offset;

        protected VirtualizingBasePanelWithScrollInfo()
        {
            RenderTransform = offsetTransform;
        }

        #region Layout the subclass provides

        /// <summary>
        /// Also used as the step of LineLeft and LineRight, so horizontal lines move by the same 16
        /// units by default.
        /// </summary>
        protected virtual double getVerticalScrollLineSize()
        {
            return 16;
        }

        /// <summary>
        /// Three lines, 48 units with the default line size.
        /// </summary>
        protected virtual double getWheelScrollSize()
        {
            return 3 * getVerticalScrollLineSize();
        }

        /// <summary>
        /// The whole size of the laid out items.
        /// </summary>
        protected abstract Size CalculateExtent(Size availableSize, int itemCount);

        /// <summary>
        /// Lays out every item; runs whenever UpdateScrollInfo reports a change and when the items
        /// change.
        /// </summary>
        protected abstract void computeSizeOfItems();

        protected virtual void AlignChildren(double panelWidth)
        {
        }

        /// <summary>
        /// Gets the item index that the generator reports for the container, and positions in panel
        /// coordinates.
        /// </summary>
        protected abstract void ArrangeChild(UIElement child, int itemIndex, Size panelSize);

        /// <summary>
        /// Used as the measure constraint of each realized container on every measure pass.
        /// </summary>
        protected abstract Size GetChildSize(int itemIndex, Size panelSize);

        /// <summary>
        /// The items whose containers are realized.
        /// </summary>
        protected abstract void GetExtendedVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex);

        /// <summary>
        /// Only feeds GetFirstVisibleIndex and GetLastVisibleIndex; realization uses the extended
        /// range.
        /// </summary>
        protected abstract void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex);

        /// <summary>
        /// The top left corner of the item in panel coordinates.
        /// </summary>
        protected abstract Point GetChildPos(int itemIndex);

        #endregion

        #region Measure and arrange

        /// <summary>
        /// Takes the available size as the viewport and computes the extent. The viewport is set
        /// before the extent, so CalculateExtent can read ViewportHeight and ExtentWidth is the
        /// available width when the subclass lays its items out. Returns true when either changed.
        /// </summary>
        protected virtual bool UpdateScrollInfo(Size availableSize)
        {
            Size oldViewport = viewport;
            Size oldExtent = extent;
            viewport = availableSize;
            // Called after viewport is assigned, so the subclass sees the new ViewportHeight.
            extent = CalculateExtent(availableSize, ItemCount);
            ScrollOwner?.InvalidateScrollInfo();
            return oldViewport != viewport || oldExtent != extent;
        }

        private int ItemCount
        {
            // 0 when the panel has no items owner, so nothing is realized.
            get { return ItemsControl.GetItemsOwner(this)?.Items.Count ?? 0; }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The change flag is not used here; the extent is refreshed below either way.
            UpdateScrollInfo(availableSize);
            int itemCount = ItemCount;
            // The layout may have been rebuilt above, so the extent is taken again from it.
            SetExtent(CalculateExtent(availableSize, itemCount));

            int first, last;
            GetExtendedVisibleRange(out first, out last);
            // The range may run past the items; with 12 items and a range of 0..20 it becomes
            // 0..11, and with no items last is -1, so the block below is skipped.
            last = Math.Min(last, itemCount - 1);

            // Reading InternalChildren makes sure the generator exists.
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;

            if (first >= 0 && first <= last)
            {
                GeneratorPosition startPos = generator.GeneratorPositionFromIndex(first);
                // Offset 0 means item first already has a container at Index; otherwise the
                // position counts from the realized container at Index, so the new one goes right
                // after it. With containers for items 5, 6, 7 at children 0..2, item 9 gives Index
                // 2, Offset 2, hence child 3.
                int childIndex = startPos.Offset == 0 ? startPos.Index : startPos.Index + 1;

                // Starting may land on a realized item, which GenerateNext then returns again with
                // newlyRealized false.
                using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
                {
                    for (int itemIndex = first; itemIndex <= last; itemIndex++, childIndex++)
                    {
                        bool newlyRealized;
                        UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                        if (child == null)
                            break;

                        if (newlyRealized)
                        {
                            // Inserting at childIndex keeps children in item order, which
                            // ArrangeOverride and RemoveChildrenOutside depend on when they map
                            // child i back to its item.
                            if (childIndex >= children.Count)
                                AddInternalChild(child);
                            else
                                InsertInternalChild(childIndex, child);
                            generator.PrepareItemContainer(child);
                        }

                        // Already realized containers are measured again too, so size changes from
                        // the subclass reach them.
                        child.Measure(GetChildSize(itemIndex, availableSize));
                    }
                }
            }

            // Runs even when the range is empty: with first 0 and last -1 every container is
            // removed.
            RemoveChildrenOutside(first, last);

            // An infinite side cannot be returned, so that side takes the extent instead.
            return new Size(double.IsInfinity(availableSize.Width) ? extent.Width : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? extent.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            AlignChildren(finalSize.Width);

            IItemContainerGenerator generator = ItemContainerGenerator;
            UIElementCollection children = InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                // Child i is the i-th realized container, whose item index the generator gives
                // back.
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                ArrangeChild(children[i], itemIndex, finalSize);
            }

            // With offset.Y 100 the content is drawn 100 units higher, showing panel coordinate
            // 100 at the viewport top.
            offsetTransform.X = -offset.X;
            offsetTransform.Y = -offset.Y;
            return finalSize;
        }

        private void RemoveChildrenOutside(int first, int last)
        {
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;
            // Walking from the end keeps the indices still to visit valid after a removal.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GeneratorPosition position = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);
                if (itemIndex < first || itemIndex > last)
                {
                    // The generator entry and the child are removed together so the two stay in
                    // step.
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }

        /// <summary>
        /// Changed items invalidate the layout of all items, so their containers are dropped and
        /// the sizes computed again.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            // Only removal, replacement and moves drop containers here; other actions go straight
            // to the new layout below.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                // Position is the moved item's new place; its container is at OldPosition.
                case NotifyCollectionChangedAction.Move:
                    RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;
            }
            // The subclass lays out again before the new measure pass reads positions and extent.
            computeSizeOfItems();
            InvalidateMeasure();
        }

        private void SetExtent(Size newExtent)
        {
            // With extent height 1000 and viewport 400 the vertical offset is held within 0..600;
            // if the extent shrinks to 300 the maximum is -100 and Clamp gives 0.
            extent = newExtent;
            // A shrunken extent may leave the offset past its end.
            offset.X = Clamp(offset.X, extent.Width - viewport.Width);
            offset.Y = Clamp(offset.Y, extent.Height - viewport.Height);
            ScrollOwner?.InvalidateScrollInfo();
        }

        private static double Clamp(double value, double max)
        {
            // Max is applied last, so 0 wins when max is negative because the extent is smaller
            // than the viewport.
            return Math.Max(0, Math.Min(value, max));
        }

        #endregion

        #region VirtualizingBasePanel

        public override int GetFirstVisibleIndex()
        {
            int first, last;
            GetVisibleRange(out first, out last);
            return first;
        }

        public override int GetLastVisibleIndex()
        {
            int first, last;
            GetVisibleRange(out first, out last);
            return last;
        }

        public override void SetFirstVisibleIndex(int index)
        {
            // Puts the item's top at the viewport's top, unless clamping stops it near the end.
            SetVerticalOffset(GetChildPos(index).Y);
        }

        public override double VerticalOffset
        {
            get { return offset.Y; }
        }

        public override void SetVerticalOffset(double offset)
        {
            // A new vertical offset changes which items are visible, so measure runs again to
            // realize and remove containers.
            this.offset.Y = Clamp(offset, extent.Height - viewport.Height);
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateMeasure();
        }

        #endregion

        #region IScrollInfo

        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public ScrollViewer ScrollOwner { get; set; }

        public double ExtentWidth
        {
            get { return extent.Width; }
        }

        public double ExtentHeight
        {
            get { return extent.Height; }
        }

        public double ViewportWidth
        {
            get { return viewport.Width; }
        }

        public double ViewportHeight
        {
            get { return viewport.Height; }
        }

        public double HorizontalOffset
        {
            get { return offset.X; }
        }

        public void SetHorizontalOffset(double offset)
        {
            // A horizontal change is applied only through the transform in ArrangeOverride, so it
            // invalidates arrange alone and the realized range is not recomputed.
            this.offset.X = Clamp(offset, extent.Width - viewport.Width);
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateArrange();
        }

        public virtual void LineUp()
        {
            SetVerticalOffset(VerticalOffset - getVerticalScrollLineSize());
        }

        public virtual void LineDown()
        {
            SetVerticalOffset(VerticalOffset + getVerticalScrollLineSize());
        }

        public virtual void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - getWheelScrollSize());
        }

        public virtual void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + getWheelScrollSize());
        }

        public void PageUp()
        {
            // One viewport height per page; clamping stops it at 0 or at the end.
            SetVerticalOffset(VerticalOffset - ViewportHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + ViewportHeight);
        }

        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - getVerticalScrollLineSize());
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + getVerticalScrollLineSize());
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(HorizontalOffset - getWheelScrollSize());
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + getWheelScrollSize());
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - ViewportWidth);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + ViewportWidth);
        }

        /// <summary>
        /// Scrolls the item whose container holds visual just into view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            DependencyObject child = visual;
            // Climbs from visual to the container that is this panel's direct child; null when
            // visual lies outside the panel.
            while (child != null && VisualTreeHelper.GetParent(child) != this)
                child = VisualTreeHelper.GetParent(child);
            int childIndex = child == null ? -1 : InternalChildren.IndexOf((UIElement)child);
            if (childIndex < 0)
                return rectangle;

            int itemIndex = ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(childIndex, 0));
            double top = GetChildPos(itemIndex).Y;
            // Uses the container's rendered height, so the item must already have been arranged
            // for this to be exact.
            double bottom = top + ((UIElement)child).RenderSize.Height;
            // With offset 200, viewport 400 and an item from 550 to 650, the bottom passes 600, so
            // the offset becomes 250; an item above the viewport is aligned to its top instead.
            if (top < VerticalOffset)
                SetVerticalOffset(top);
            else if (bottom > VerticalOffset + ViewportHeight)
                SetVerticalOffset(bottom - ViewportHeight);
            // The rectangle is returned unchanged whether or not the panel scrolled.
            return rectangle;
        }

        #endregion
    }
}
