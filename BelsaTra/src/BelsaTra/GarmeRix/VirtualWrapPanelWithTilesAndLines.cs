/*
 * Lays out a virtualized vertical list whose items are either fixed-size tiles, which flow left to
 * right in rows, or full-width lines and one-unit separators that each take a row of their own.
 * computeSizeOfItems walks the owner's items once and stores one rectangle per item index in
 * panelItemsData. The extent, row alignment, arrange, visible range, scrolling and keyboard focus
 * all read those rectangles by the same index. The layout is rebuilt from UpdateScrollInfo when
 * the size or a layout parameter changes. Subclasses decide each item's kind and whether keyboard
 * focus may land on it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BelsaTra.GarmeRix {
  using log4net;

  public abstract class VirtualWrapPanelWithTilesAndLines : VirtualizingBasePanelWithScrollInfo {
    private const bool LOG_COMPUTESIZE = false;
    public enum ItemType {
      Line,
      Tile,
      Separator
    }
    /// <summary>
    /// Layout slot of one item: OriginalPosition is where computeSizeOfItems placed it, and
    /// Position is that plus the row shift from horizontal alignment.
    /// </summary>
    private class PanelItemData {
      private Rect position;
      public PanelItemData(ItemType itemType, Rect pos) {
        this.ItemType = itemType;
        OriginalPosition = pos;
        Position = pos;
      }
      public ItemType ItemType { get; private set; }
      public Rect OriginalPosition { get; private set; }
      public Rect Position {
        get { return position; }
        private set { position = value; }
      }
      public bool IsTile { get { return ItemType == ItemType.Tile; } }
      public bool IsSeparator { get { return ItemType == ItemType.Separator; } }
      /// <summary>
      /// Rect is a value type, so X and Y are written on the backing field; setting them through
      /// the Position property would only change a copy. Offsets always start from
      /// OriginalPosition, so repeated calls don't add up.
      /// </summary>
      public void setRealPosition(double offsetX, double offsetY) {
        position.X = OriginalPosition.X + offsetX;
        position.Y = OriginalPosition.Y + offsetY;
      }
    }
    /// <summary>
    /// One entry per item of the owner, in item order; empty until the first compute.
    /// </summary>
    private PanelItemData[] panelItemsData = new PanelItemData[0];
    /// <summary>
    /// Registered as attached but read here only through the instance wrappers below; changing it
    /// remeasures and rearranges the panel.
    /// </summary>
    public static readonly DependencyProperty TileWidthProperty =  DependencyProperty.RegisterAttached("TileWidth", typeof (double), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(200.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty TileWidthExtraLargeProperty =  DependencyProperty.RegisterAttached("TileWidthExtraLarge", typeof (double), typeof (VirtualWrapPanelWithTilesAndLines),
      new FrameworkPropertyMetadata(300.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty TileHeightProperty =  DependencyProperty.RegisterAttached("TileHeight", typeof (double), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty LineHeightProperty =  DependencyProperty.RegisterAttached("LineHeight", typeof (double), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(50.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Affects arrange only, since alignment just shifts already computed rows and never changes
    /// the extent.
    /// </summary>
    public static readonly DependencyProperty HorizontalContentAlignmentProperty =  DependencyProperty.Register("HorizontalContentAlignment", typeof (HorizontalAlignment), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// NormalWrap starts a new tile row when a tile would pass ExtentWidth; SeparatorWrap keeps
    /// tiles on one row until the next line or separator, so tiles past the panel width end up not
    /// visible.
    /// </summary>
    public enum WrapType {
      NormalWrap,
      SeparatorWrap
    }

    public static readonly DependencyProperty WrapModeProperty =  DependencyProperty.Register("WrapMode", typeof (WrapType), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(WrapType.NormalWrap, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// When true, tiles whose right edge passes the panel width are hidden instead of clipped.
    /// </summary>
    public static readonly DependencyProperty HidePartialItemsProperty =  DependencyProperty.Register("HidePartialItems", typeof (bool), typeof (VirtualWrapPanelWithTilesAndLines),
        new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Plain property, so changing it triggers no layout pass by itself.
    /// </summary>
    public bool UseExtraLargeTileWidth { get; set; }
    /// <summary>
    /// The setter always writes TileWidthProperty, even while the getter returns the extra-large
    /// width.
    /// </summary>
    public double TileWidth {
      get { return UseExtraLargeTileWidth ? (double)GetValue(TileWidthExtraLargeProperty) : (double)GetValue(TileWidthProperty); }
      set { SetValue(TileWidthProperty, value); }
    }
    public double TileWidthExtraLarge {
      get { return (double)GetValue(TileWidthExtraLargeProperty); }
      set { SetValue(TileWidthExtraLargeProperty, value); }
    }
    public double TileHeight {
      get { return (double)GetValue(TileHeightProperty); }
      set { SetValue(TileHeightProperty, value); }
    }
    public double LineHeight {
      get { return (double)GetValue(LineHeightProperty); }
      set { SetValue(LineHeightProperty, value); }
    }
    public HorizontalAlignment HorizontalContentAlignment {
      get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
      set { SetValue(HorizontalContentAlignmentProperty, value); }
    }
    public WrapType WrapMode {
      get { return (WrapType)GetValue(WrapModeProperty); }
      set { SetValue(WrapModeProperty, value); }
    }
    public bool HidePartialItems {
      get { return (bool)GetValue(HidePartialItemsProperty); }
      set { SetValue(HidePartialItemsProperty, value); }
    }

    /// <summary>
    /// getItemType decides how each item is laid out; allowNavigateToItem decides whether keyboard
    /// navigation may stop on it.
    /// </summary>
    protected abstract ItemType getItemType(object obj);
    protected abstract bool allowNavigateToItem(object obj);

    public VirtualWrapPanelWithTilesAndLines() {
      UseExtraLargeTileWidth = false;
    }
    protected override double getVerticalScrollLineSize() {
      return LineHeight;
    }
    protected override double getWheelScrollSize() {
      return LineHeight;
    }

    /// <summary>
    /// Values used by the last completed computeSizeOfItems; a null lastWrapMode means none has run
    /// yet, so the first check reports a change.
    /// </summary>
    protected WrapType? lastWrapMode = null;
    protected double lastTileWidth, lastTileHeight, lastLineHeight;

    protected void saveMeasureParams() {
      lastWrapMode = WrapMode;
      lastTileWidth = TileWidth;
      lastTileHeight = TileHeight;
      lastLineHeight = LineHeight;
    }
    protected bool measureParamsChanged() {
      if (!lastWrapMode.HasValue || lastWrapMode.Value != WrapMode) return true;
      // TileWidth follows UseExtraLargeTileWidth, so a change of that flag counts too.
      if (lastTileWidth != TileWidth || lastTileHeight != TileHeight || lastLineHeight != LineHeight) return true;
      return false;
    }

    /// <summary>
    /// Returns true when the item layout was rebuilt.
    /// </summary>
    protected override bool UpdateScrollInfo(Size availableSize) {
      var sizeChanged = base.UpdateScrollInfo(availableSize);
      // The layout is also rebuilt when WrapMode or a tile or line size changed since the last
      // compute, even if the size did not change.
      if(!sizeChanged) sizeChanged = measureParamsChanged();
      if(sizeChanged) {
        computeSizeOfItems();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Overridable per item; by default every tile has the panel's TileWidth and TileHeight.
    /// </summary>
    protected virtual void getTileSize(object item, out double width, out double height) {
      width = TileWidth;
      height = TileHeight;
    }
    protected virtual double getLineHeight(object item) { return LineHeight; }
    /// <summary>
    /// Height spans the topmost to the bottommost item, then grows so the deepest scroll offset
    /// equals the bottom of an item near the end. Example: rows of 100 totalling 1000 with viewport
    /// 350 give offset 650; the last item starting above it is the row at 600, so 700 - 650 = 50 is
    /// added, the extent becomes 1050 and the deepest offset is 1050 - 350 = 700, leaving the row
    /// at 700 at the viewport top. An empty panel yields height 0.
    /// </summary>
    protected override Size CalculateExtent(Size availableSize, int itemCount) {
      Size extent = new Size(availableSize.Width, 0);
      if (panelItemsData.Length > 0) {
        double top = panelItemsData.Min((itemData) => itemData.Position.Top);
        double bottom = panelItemsData.Max((itemData) => itemData.Position.Bottom);
        extent.Height = bottom - top;
      }
      double offset = extent.Height - ViewportHeight;
      int index = Array.FindLastIndex(panelItemsData, (item) => item.Position.Top < offset);
      if (index != -1) {
        // can scroll to that last item +- part of it
        extent.Height += panelItemsData[index].Position.Bottom - offset;
      }
      return extent;
    }

    /// <summary>
    /// While set, computeSizeOfItems keeps the previous layout and does not save the measure
    /// parameters.
    /// </summary>
    private bool doNOTcomputeSizeOfItems = false;
    public void setDoNOTcomputeSizeOfItems(bool value, string logText) {
      doNOTcomputeSizeOfItems = value;
    }


    /// <summary>
    /// Builds the layout in one pass. x is the next tile's left edge, lastTop the current row's
    /// top, and the local lastTileHeight, which hides the field of the same name, the lowest bottom
    /// reached so far, where the next row or line starts.
    /// </summary>
    protected override void computeSizeOfItems() {
      if (doNOTcomputeSizeOfItems) return;

      ItemsControl owner = ItemsControl.GetItemsOwner(this);
      if (owner == null || owner.Items == null) return;
      ItemCollection itemsSource = owner.Items;
      panelItemsData = new PanelItemData[itemsSource.Count];
      double x = 0;
      double lastTop = 0;
      double lastTileHeight = 0;

      for (int i = 0; i < itemsSource.Count; i++) {
        Rect childLayoutRect = new Rect();
        var itemObj = itemsSource[i];

        var itemType = getItemType(itemObj);
        switch (itemType) {
          case ItemType.Tile:
            double itemWidth, itemHeight;
            getTileSize(itemObj,out itemWidth,out itemHeight);
            // Example with ExtentWidth 500 and 200 by 100 tiles: the first two go to x 0 and 200;
            // the third would end at 600, so it moves to x 0, y 100.
            if ((WrapMode == WrapType.NormalWrap) && ((x + itemWidth) > ExtentWidth)) {
              x = 0;
              lastTop = lastTileHeight;
              lastTileHeight = 0;
            }
            childLayoutRect.X = x;
            childLayoutRect.Y = lastTop;
            childLayoutRect.Width = itemWidth;
            childLayoutRect.Height = itemHeight;

            x = childLayoutRect.Right;
            lastTileHeight = Math.Max(lastTileHeight, childLayoutRect.Bottom);
            break;
          case ItemType.Line:
          case ItemType.Separator:
            // Width 0 stands for the full panel width; ArrangeChild and GetChildSize substitute
            // panelSize.Width.
            childLayoutRect.X = 0;
            childLayoutRect.Y = lastTileHeight; // increment after tile
            childLayoutRect.Width = 0; // maximum
            childLayoutRect.Height = itemType == ItemType.Line ? getLineHeight(itemObj) : 1;
            // A line or separator closes the current tile row, so the next tile starts at x 0
            // below it.
            x = 0;
            lastTop = lastTileHeight = childLayoutRect.Bottom;
            break;
          default:
            continue;
        }
        panelItemsData[i] = new PanelItemData(itemType, childLayoutRect);
      }
      // Recording the parameters stops measureParamsChanged from forcing another rebuild with the
      // same values.
      saveMeasureParams();
    }

    /// <summary>
    /// Shifts each row of visible tiles horizontally; lines and separators stay at x 0. A row is a
    /// run of consecutive tiles sharing a top; only the span from its first to its last visible
    /// tile moves, and tiles past panelWidth keep their place.
    /// </summary>
    private void alignLines(double panelWidth) {
      // Every pass starts from the computed positions, so a previous alignment is undone first.
      foreach (PanelItemData data in panelItemsData)
        data.setRealPosition(0, 0);
      if (HorizontalContentAlignment == HorizontalAlignment.Left) // nothing to do
        return;
      for (int firstIndex = 0; firstIndex < panelItemsData.Length; ) {
        // tile is visible
        if (!panelItemsData[firstIndex].IsTile || !isTileVisible(panelItemsData[firstIndex], panelWidth)) {
          ++firstIndex;
          continue;
        }
        double currentTop = panelItemsData[firstIndex].Position.Top;
        int firstTileVisibleIndex = firstIndex;
        double firstTileVisibleStart = panelItemsData[firstIndex].Position.Left;
        int lastTileVisibleIndex = firstIndex;
        double lastTileVisibleEnd = panelItemsData[lastTileVisibleIndex].Position.Right;
        ++firstIndex;
        while (firstIndex < panelItemsData.Length && currentTop == panelItemsData[firstIndex].Position.Top && panelItemsData[firstIndex].IsTile) {
          if (isTileVisible(panelItemsData[firstIndex], panelWidth)) {
            lastTileVisibleIndex = firstIndex;
            lastTileVisibleEnd = panelItemsData[lastTileVisibleIndex].Position.Right;
          }
          ++firstIndex;
        }
        double offsetX = 0;
        // Example with ExtentWidth 500 and visible tiles covering 0 to 400: Center shifts by 50,
        // Right by 100. Center is clamped at 0 when the row is wider than the extent; alignments
        // without a case here, such as Stretch, leave the row unshifted.
        switch (HorizontalContentAlignment) {
          case HorizontalAlignment.Left:
            offsetX = -firstTileVisibleStart;
            break;
          case HorizontalAlignment.Center:
            offsetX = Math.Max((ExtentWidth - (lastTileVisibleEnd - firstTileVisibleStart)) / 2, 0);
            break;
          case HorizontalAlignment.Right:
            offsetX = ExtentWidth - lastTileVisibleEnd;
            break;
        }
        for (int i = firstTileVisibleIndex; i <= lastTileVisibleIndex; ++i) {
          panelItemsData[i].setRealPosition(offsetX, 0);
        }
      }
    }

    /// <summary>
    /// A tile counts as visible only if its right edge fits in the panel; with panel width 500, a
    /// tile at 400 with width 200 ends at 600 and is not visible.
    /// </summary>
    private bool isTileVisible(PanelItemData itemData, double panelWidth) {
      return itemData.Position.Left + itemData.Position.Width <= panelWidth;
    }

    protected override void AlignChildren(double panelWidth) {
      alignLines(panelWidth);
    }

    /// <summary>
    /// Hidden children return before Arrange, so they get no new slot. Separators are hidden on
    /// every call: they only take vertical space.
    /// </summary>
    protected override void ArrangeChild(UIElement child, int itemIndex, Size panelSize) {
      PanelItemData data = panelItemsData[itemIndex];
      Rect position = data.Position;
      if (HidePartialItems && data.IsTile && !isTileVisible(data, panelSize.Width)) {
        child.Visibility = Visibility.Hidden;
        return;
      }
      if (data.IsSeparator) {
        child.Visibility = Visibility.Hidden;
        return;
      }
      child.Visibility = Visibility.Visible;
      child.Arrange(new Rect(position.Left, position.Top, position.Width > 0 ? position.Width : panelSize.Width,  position.Height));
    }

    protected override Size GetChildSize(int itemIndex, Size panelSize) {
      Rect position = panelItemsData[itemIndex].Position;
      return new Size(position.Width > 0 ? position.Width : panelSize.Width, position.Height);
    }


    /// <summary>
    /// No extra items beyond the viewport are realized.
    /// </summary>
    protected override void GetExtendedVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex) {
      GetVisibleRange(out firstVisibleItemIndex, out lastVisibleItemIndex);
    }

    /// <summary>
    /// First is the first item whose bottom lies below the offset, last the last item whose top
    /// lies above the viewport's bottom edge. Example: offset 150, viewport 300, rows of 100 from
    /// 0: first is the row at 100, last the row at 400. The searches rely on tops not decreasing
    /// with index, as computeSizeOfItems lays them out.
    /// </summary>
    protected override void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex) {
      firstVisibleItemIndex = Array.FindIndex(panelItemsData, (item) => VerticalOffset < item.Position.Bottom);
      double height = VerticalOffset + ViewportHeight;
      lastVisibleItemIndex = Array.FindLastIndex(panelItemsData, (item) => item.Position.Top < height);

      if (firstVisibleItemIndex == -1) {
        // cant find first, probably extent size is not computed yet
        firstVisibleItemIndex = 0;
      }
    }

    /// <summary>
    /// Out-of-range indexes yield the origin.
    /// </summary>
    protected override Point GetChildPos(int itemIndex) {
      if(itemIndex>=0 && itemIndex < panelItemsData.Length) {
        return panelItemsData[itemIndex].Position.TopLeft;
      }
      return new Point(0,0);
    }
    /// <summary>
    /// Snaps to the nearest item top strictly above the floored offset: over rows at 100 and 200,
    /// offsets 250 and 200 go to 200 and 100. Does nothing at the top.
    /// </summary>
    public override void LineUp() {
      double offset = Math.Floor(VerticalOffset);
      int index = Array.FindLastIndex(panelItemsData, (item) => offset > item.Position.Top);
      if (index != -1)
        SetVerticalOffset(panelItemsData[index].Position.Top);
    }
    /// <summary>
    /// Snaps to the first item top strictly below the floored offset, and does nothing once no item
    /// starts lower.
    /// </summary>
    public override void LineDown() {
      double offset = Math.Floor(VerticalOffset);
      int index = Array.FindIndex(panelItemsData, (item) => offset < item.Position.Top);
      if (index != -1)
        SetVerticalOffset(panelItemsData[index].Position.Top);
    }

    /// <summary>
    /// Like LineUp but one array index further back, clamped to the first item; as the step is by
    /// index, it reaches a higher row only when the previous item starts one.
    /// </summary>
    public override void MouseWheelUp() {
      double offset = Math.Floor(VerticalOffset);
      int index = Array.FindLastIndex(panelItemsData, (item) => offset > item.Position.Top);
      if (index != -1) {
        --index;
        if (index < 0) index = 0;
        SetVerticalOffset(panelItemsData[index].Position.Top);
      }
    }
    /// <summary>
    /// One index past LineDown's target, clamped to the last item.
    /// </summary>
    public override void MouseWheelDown() {
      double offset = Math.Floor(VerticalOffset);
      int index = Array.FindIndex(panelItemsData, (item) => offset < item.Position.Top);
      if (index != -1) {
        ++index;
        if (index > panelItemsData.GetUpperBound(0)) index = panelItemsData.GetUpperBound(0);
        SetVerticalOffset(panelItemsData[index].Position.Top);
      }
    }

    /// <summary>
    /// Right and Down move to the next item, Left and Up to the previous, Page Down and Page Up by
    /// about a viewport; other keys go to the base handler.
    /// </summary>
    protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e) {
      switch (e.Key) {
        case Key.Right:
        case Key.Down:
          NavigateNext(Navigation.OneLineDown);
          e.Handled = true;
          break;
        case Key.Left:
        case Key.Up:
          NavigateNext(Navigation.OneLineUp);
          e.Handled = true;
          break;
        case Key.Next:
          NavigateNext(Navigation.OnePageDown);
          e.Handled = true;
          break;
        case Key.Prior:
          NavigateNext(Navigation.OnePageUp);
          e.Handled = true;
          break;
        default: base.OnKeyDown(e); break;
      }
    }
    private enum Navigation {
      OneLineDown,
      OneLineUp,
      OnePageDown,
      OnePageUp
    }
    /// <summary>
    /// Picks a target index, skips items that allowNavigateToItem rejects in the direction of
    /// travel, scrolls the target fully into view and focuses it at the same depth as before. If no
    /// allowed item is left that way, focus and scroll stay unchanged.
    /// </summary>
    private void NavigateNext(Navigation nav) {
      ItemsControl owner = ItemsControl.GetItemsOwner(this);
      if (!owner.HasItems)
        return;

      System.Windows.Controls.ItemContainerGenerator generator =ItemContainerGenerator.GetItemContainerGeneratorForPanel(this);
      int itemCount = owner.Items.Count;
      int focusLevel = 0;

      // focusLevel receives how deep in the container the focused element sits, so focus can be
      // restored at the same depth below.
      int currentItemIndex = BelsaTra.Utils.GUIUtils.FindIndexFromContainer(generator, System.Windows.Input.Keyboard.FocusedElement as UIElement, ref focusLevel);
      int nextIndex = -1;
      int nextIndexIncrement = 0;
      if (nav == Navigation.OneLineDown) {
        nextIndexIncrement = 1;
        // A current index of -1, when no item has focus, gives 0 here.
        nextIndex = currentItemIndex + 1;
      }
      else if (nav == Navigation.OnePageDown) {
        nextIndexIncrement = 1;
        // Page Down first targets the last item that ends inside the viewport. Example: offset 0,
        // viewport 350, rows of 100: the target is the row at 200. If focus is already there or
        // beyond, it aims one viewport below the focused item instead: 300 + 350 gives the row at
        // 500.
        double offset = Math.Floor(VerticalOffset + ViewportHeight);
        if (offset > ExtentHeight) offset = Math.Floor(ExtentHeight);
        nextIndex = Array.FindLastIndex(panelItemsData, (item) => offset >= item.Position.Bottom);
        if (nextIndex == -1) nextIndex = itemCount - 1;
        if (currentItemIndex >= nextIndex) {
          offset = Math.Floor(panelItemsData[currentItemIndex].Position.Bottom + ViewportHeight);
          nextIndex = Array.FindLastIndex(panelItemsData, (item) => offset >= item.Position.Bottom);
          if (nextIndex == -1) nextIndex = itemCount - 1;
        }
      }
      else if (nav == Navigation.OneLineUp) {
        nextIndexIncrement = -1;
        nextIndex = currentItemIndex - 1;
      }
      else if (nav == Navigation.OnePageUp) {
        nextIndexIncrement = -1;
        // Page Up first targets the first item that starts inside the viewport; if focus is
        // already there or above, it aims one viewport above the focused item's top.
        double offset = Math.Floor(VerticalOffset);
        nextIndex = Array.FindIndex(panelItemsData, (item) => offset <= item.Position.Top);
        if (nextIndex == -1) nextIndex = 0;
        if (currentItemIndex != -1 && currentItemIndex <= nextIndex) {
          offset = Math.Floor(panelItemsData[currentItemIndex].Position.Top - ViewportHeight);
          nextIndex = Array.FindIndex(panelItemsData, (item) => offset <= item.Position.Top);
          if (nextIndex == -1) nextIndex = 0;
        }
      }
      // check can navigate into that item
      while (nextIndex >= 0 && nextIndex < itemCount) {
        if (allowNavigateToItem(owner.Items[nextIndex]))
          break;
        nextIndex += nextIndexIncrement;
      }
      if (nextIndex < 0 || nextIndex >= itemCount)
        return;

      double itemTop = panelItemsData[nextIndex].Position.Top;
      double itemBottom = panelItemsData[nextIndex].Position.Bottom;

      // UpdateLayout after scrolling lets the virtualizing panel realize the target's container
      // before ContainerFromIndex reads it.
      if (itemTop < VerticalOffset) {
        SetVerticalOffset(itemTop);
        this.UpdateLayout();
      }
      else if (itemBottom > VerticalOffset + ViewportHeight) {
        SetVerticalOffset(itemBottom - ViewportHeight);
        this.UpdateLayout();
      }
      DependencyObject next = generator.ContainerFromIndex(nextIndex);
      if (next != null) {
        int level = focusLevel;
        // Walks down first visual children focusLevel times to reach the element at the depth that
        // had focus.
        while (level>0) {
          next = VisualTreeHelper.GetChild(next, 0);
          if (next == null)
            break;
          --level;
        }
        (next as UIElement).Focus();
      }
    }
  }
}
