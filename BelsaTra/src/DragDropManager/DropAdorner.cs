namespace DragDropManager {
    /// <summary>
    /// DropAdorner
    /// 
    /// This Adorner contains a line and a rectangle to indicate a possible drop position.
    /// </summary>
    public class DropAdorner : System.Windows.Documents.Adorner {

        // fields for visual children
        System.Windows.Shapes.Rectangle line = null;
        System.Windows.Shapes.Rectangle rectangle = null;

        private enum eMousePositionOnItem
        {
            top,
            middle,
            bottom,
            full,
            emptySpace,
            none
        }

        /// <summary>
        /// Offsets are in unscaled units and are multiplied by zoomFactor in GetDesiredTransform.
        /// </summary>
        double offsetLeft = 0.0;
        double offsetTop  = 0.0;

        double zoomFactor = 1.0;

        /// <summary>
        /// Height of the insertion line shown for a drop before or after a row.
        /// </summary>
        private static double LINE_HEIGHT = 4;

        private eMousePositionOnItem DropPosition = eMousePositionOnItem.full;

        System.Windows.Documents.AdornerLayer adornerLayer;
        double adorningElementHeight;
        double adorningElementOffsetX;

        public DropAdorner(System.Windows.UIElement adornedElement,
                          System.Windows.Size size,
                          System.Windows.UIElement targetItemElement
                           ) : base(adornedElement)
        {
            {
                // A missing appZoom resource, or one that is not a double, gives a zoom of 1.0.
                double? zoom_helper = System.Windows.Application.Current.TryFindResource("appZoom") as double?;
                zoomFactor = zoom_helper.HasValue ?  zoom_helper.Value : 1.0;
            }
            // The adorned element needs an adorner layer above it. The adorner adds itself, so
            // creating one shows it until Detatch.
            adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(adornedElement);
            adornerLayer.Add(this);

            line = new System.Windows.Shapes.Rectangle();
            // The cast needs a SolidColorBrush resource; a missing one leaves the fill null.
            line.Fill = (System.Windows.Media.SolidColorBrush)BelsaTra.Utils.GUIUtils.GetResource("TormeraSkinFGColor");
            line.Width = size.Width;
            line.Height = LINE_HEIGHT;
            // The shapes take no hit tests, so drag events still reach the list under them.
            line.IsHitTestVisible = false; 

            rectangle = new System.Windows.Shapes.Rectangle();
            rectangle.Fill = GetBrush_PreviewToLocal(); 
            rectangle.StrokeThickness = 2.0;
            rectangle.Width = size.Width;

            // Without a target row, the stored height and offset stay 0.
            if (targetItemElement != null)
            {
                // A target that is not a FrameworkElement gives a height of 0.
                rectangle.Height = (targetItemElement as System.Windows.FrameworkElement)?.ActualHeight ?? 0.0;

                adorningElementHeight = rectangle.Height;
                // PointFromScreen(0,0) places the screen origin in each element's coordinates, and
                // the difference is the target's horizontal offset. With the adorned element at
                // screen x 100 and the target at 130, this gives -100 - (-130) = 30.
                adorningElementOffsetX = adornedElement.PointFromScreen(new System.Windows.Point(0, 0)).X - targetItemElement.PointFromScreen(new System.Windows.Point(0, 0)).X;
            }
            rectangle.IsHitTestVisible = false;
        }

        private System.Windows.Media.SolidColorBrush GetBrush_PreviewToLocal()
        {
            return (System.Windows.Media.SolidColorBrush)BelsaTra.Utils.GUIUtils.GetResource("RS_Brush_DnD_Preview_ToLocal");
        }

        public void Detatch()
        {
            // Pairs with the Add in the constructor; call it once when the drag ends.
            adornerLayer.Remove(this);
        }

        public void UpdatePosition(DropInfo dropInfo, bool isDropOnItemAllowed, bool isDropOnListAllowed)
        {

            // Starts as none, so a position other than the three below leaves none, and a drop on
            // empty space overrides everything.
            this.DropPosition = eMousePositionOnItem.none;

            if (dropInfo.DropSourceItemPosition == DropInfo.eDropSourceItemPosition.after)
            {
                this.DropPosition = eMousePositionOnItem.bottom;
            }
            else if (dropInfo.DropSourceItemPosition == DropInfo.eDropSourceItemPosition.on)
            {
                this.DropPosition = eMousePositionOnItem.middle;
            }
            else if (dropInfo.DropSourceItemPosition == DropInfo.eDropSourceItemPosition.before)
            {
                this.DropPosition = eMousePositionOnItem.top;
            }

           
            if (dropInfo.DropOnEmptySpace == true)
            {
                this.DropPosition = eMousePositionOnItem.emptySpace;
            }

            // When only a drop on the item is allowed, before, on and after all become full,
            // marking the whole row.
            if (this.DropPosition != eMousePositionOnItem.emptySpace && this.DropPosition != eMousePositionOnItem.none)
            {
                if (isDropOnItemAllowed && !isDropOnListAllowed)
                {
                    this.DropPosition = eMousePositionOnItem.full;
                }
            }
      

        }

        public void SetAdornerBounds(System.Windows.Rect itemUnderDrag, bool isDropOnItemAllowed)
        {
            // The row is split into three bands when a drop on the item is allowed, otherwise two.
            // A 30-high row gives bands of 10 or 15.
            int parts = isDropOnItemAllowed ? 3 : 2;
            double barHeight = itemUnderDrag.Height / parts;
            System.Windows.Size barSize = new System.Windows.Size(itemUnderDrag.Width, barHeight);
            System.Windows.Rect rect = new System.Windows.Rect(0, 0, 0, 0);
            switch (DropPosition)
            {
                case eMousePositionOnItem.none:
                    rect = new System.Windows.Rect(0, 0, 0, 0);
                    // A width and height of 0 hide the line in the states that have none.
                    this.line.Width = 0;
                    this.line.Height = 0;
                    break;
                case eMousePositionOnItem.full:
                    rect = itemUnderDrag;
                    this.line.Width = 0;
                    this.line.Height = 0;
                    break;
                case eMousePositionOnItem.top:
                    rect = new System.Windows.Rect(itemUnderDrag.TopLeft, barSize);
                    this.line.Width = rect.Size.Width;
                    this.line.Height = LINE_HEIGHT;
                    break;
                case eMousePositionOnItem.middle:
                    rect = new System.Windows.Rect(new System.Windows.Point(itemUnderDrag.TopLeft.X, itemUnderDrag.TopLeft.Y + barHeight), barSize);
                    this.line.Width = 0;
                    this.line.Height = 0;
                    break;
                case eMousePositionOnItem.bottom:
                    rect = new System.Windows.Rect(new System.Windows.Point(itemUnderDrag.TopLeft.X, itemUnderDrag.TopLeft.Y + (2 * barHeight)), barSize);
                    this.line.Width = rect.Size.Width;
                    this.line.Height = LINE_HEIGHT;
                    break;
                case eMousePositionOnItem.emptySpace:
                    rect = itemUnderDrag;
                    this.line.Width = 0;
                    this.line.Height = 0;
                    break;
            }

            // Only the size of rect is kept; ArrangeOverride places the shapes itself.
            this.rectangle.Height = rect.Size.Height;
            this.rectangle.Width = rect.Size.Width;

        }
        public double OffsetLeft
        {
            get { return offsetLeft; }
            set
            {
                offsetLeft = value;
                // Setting the offset triggers a new layout of the adorner.
                UpdateLocation();
            }
        }

        /// <summary>
        /// Update the position of the adorner.
        /// </summary>
        public void SetOffsets(double left, double topOffset)
        {
            offsetLeft = left;
            offsetTop = topOffset;
            UpdateLocation();
        }

        public override System.Windows.Media.GeneralTransform GetDesiredTransform(System.Windows.Media.GeneralTransform transform)
        {

            System.Windows.Media.GeneralTransformGroup result = new System.Windows.Media.GeneralTransformGroup();

            result.Children.Add(base.GetDesiredTransform(transform));

            // The translation comes after the layer's transform and is scaled. An offset of 10 at
            // zoom 1.5 moves the adorner by 15.
            result.Children.Add(new System.Windows.Media.TranslateTransform(offsetLeft * zoomFactor, offsetTop * zoomFactor));

            return result;
        }


        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            this.line.Measure(availableSize);
            // The rectangle gets the height left over under the line. The adorner claims all the
            // space it is given.
            this.rectangle.Measure(new System.Windows.Size(availableSize.Width, availableSize.Height - line.DesiredSize.Height));

            return availableSize;
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {

          

            // Placement follows DropPosition as set by UpdatePosition. SetAdornerBounds reads the
            // same field, so UpdatePosition must run before it.
            if (this.DropPosition == eMousePositionOnItem.top)
            {
                this.line.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, 0, this.line.DesiredSize.Width, line.DesiredSize.Height));
                // Top places the line at the top and the rectangle directly below it.
                this.rectangle.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, this.line.DesiredSize.Height, this.rectangle.DesiredSize.Width, rectangle.DesiredSize.Height));
            }
            else if (this.DropPosition == eMousePositionOnItem.middle)
            {
                this.line.Arrange(new System.Windows.Rect(0, 0, 0, 0));
                // The rectangle is centered on the row's height. A 30-high row with a 10-high
                // rectangle puts it at 10.
                this.rectangle.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, (this.adorningElementHeight / 2) - (rectangle.DesiredSize.Height / 2), this.rectangle.DesiredSize.Width, rectangle.DesiredSize.Height));
            }
            else if (this.DropPosition == eMousePositionOnItem.bottom)
            {
                this.line.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, this.adorningElementHeight - this.line.DesiredSize.Height, this.line.DesiredSize.Width, this.line.DesiredSize.Height));
                // The line sits at the row's bottom with the rectangle just above. With a height
                // of 30, a line of 4 and a rectangle of 10, the line is at 26 and the rectangle at
                // 16.
                this.rectangle.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, this.adorningElementHeight - this.line.DesiredSize.Height - this.rectangle.DesiredSize.Height, this.rectangle.DesiredSize.Width, this.rectangle.DesiredSize.Height));
            }
            else if (this.DropPosition == eMousePositionOnItem.full)
            {
                this.line.Arrange(new System.Windows.Rect(0, 0, 0, 0));
                this.rectangle.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, 0, this.rectangle.DesiredSize.Width, rectangle.DesiredSize.Height));
            }
            else if (this.DropPosition == eMousePositionOnItem.emptySpace)
            {
                this.line.Arrange(new System.Windows.Rect(0, 0, 0, 0));
                this.rectangle.Arrange(new System.Windows.Rect(this.adorningElementOffsetX, 0, this.rectangle.DesiredSize.Width, rectangle.DesiredSize.Height));
            }

            return finalSize;
        }


        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            // Index order is drawing order, so the rectangle is drawn over the line.
            if( index == 0)
                return line;
            else if( index == 1)
                return rectangle;

            return null;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                // Must match the indexes that GetVisualChild answers.
                return 2;
            }
        }

        /// <summary>
        /// Forces layout update for the mark.
        /// </summary>
        private void UpdateLocation()
        {
            // Parent is the adorner layer only while the adorner is attached; otherwise nothing is
            // updated.
            System.Windows.Documents.AdornerLayer adornerLayer = this.Parent as System.Windows.Documents.AdornerLayer;
            if (adornerLayer != null) adornerLayer.Update(AdornedElement);
        }
    }
}
