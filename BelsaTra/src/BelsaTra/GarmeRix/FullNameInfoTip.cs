/*
 * Tooltip that shows a TextBlock's full text only when that text is cut off. Each time the tooltip
 * gets a new visual parent, OnVisualParentChanged asks isTrimmed about the placement target and
 * either hides the tooltip or shows it. When shown, it is scaled by the "appZoom" resource, and
 * AdjustSizeAndPosition resets its offsets and sizes it according to ResizeMode. ResizeMode also
 * picks how trimming is detected: by measuring the text with an unlimited width or height, or by
 * reading TextBlock's non-public layout data through reflection. Unless UseDefaultFont is set, the
 * tooltip's font follows the target's font.
 */
namespace BelsaTra.GarmeRix
{
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Media;
  using Utils;

  public class FullNameInfoTip : ToolTip
  {
    public FullNameInfoTip()
    {
      using (new HpcHelperNET("FullNameInfoTip.ctor"))
      {
        // RelativePoint measures HorizontalOffset and VerticalOffset from the target's top-left
        // corner, which the later offset arithmetic relies on.
        Placement = PlacementMode.RelativePoint;

        Padding = new Thickness(0);
      }
    }

    public static readonly DependencyProperty ZoomFactorProperty =
        DependencyProperty.Register("ZoomFactor",
                                    typeof(double),
                                    typeof(FullNameInfoTip),
                                    new UIPropertyMetadata((double)1, OnZoomFactorChanged));

    public double ZoomFactor
    {
      get => (double)GetValue(ZoomFactorProperty);
      set => SetValue(ZoomFactorProperty, value);
    }

    private static void OnZoomFactorChanged(DependencyObject dependencyObj, DependencyPropertyChangedEventArgs dependencyPropChangeArgs)
    {
      // The new ZoomFactor value is not read; any change only reapplies the "appZoom" scale.
      if (dependencyObj is FullNameInfoTip)
        ((FullNameInfoTip)dependencyObj).Zoom();
    }

    private void Zoom()
    {
      // FindResource throws if "appZoom" is missing, and the cast throws if the resource is not a
      // double.
      double zoom = (double)Application.Current.FindResource("appZoom");
      LayoutTransform = new ScaleTransform(zoom, zoom);
    }

    public static DependencyProperty ResizeModeProperty =
        DependencyProperty.Register("ResizeMode",
                                    typeof(ResizeModeInfoTip),
                                    typeof(FullNameInfoTip),
                                    new PropertyMetadata(ResizeModeInfoTip.ResizeToDataTemplate));

    public ResizeModeInfoTip ResizeMode
    {
      get => (ResizeModeInfoTip)GetValue(ResizeModeProperty);
      set => SetValue(ResizeModeProperty, value);
    }

    public static DependencyProperty UseDefaultFontProperty =
        DependencyProperty.Register("UseDefaultFont",
                                    typeof(bool),
                                    typeof(FullNameInfoTip),
                                    new PropertyMetadata(false));

    public bool UseDefaultFont
    {
      get => (bool)GetValue(UseDefaultFontProperty);
      set => SetValue(UseDefaultFontProperty, value);
    }

    /// <summary>
    /// A TextBlock with empty Text and no inlines counts as not trimmed. Example in single-line
    /// mode: ActualWidth 100 with margins 2 and 2 gives 104; if the unbounded measure wants 120,
    /// then 104 &lt; 120 and the text is trimmed.
    /// </summary>
    protected bool isTrimmed(TextBlock textBlock)
    {
      if (string.IsNullOrEmpty(textBlock.Text) && textBlock.Inlines.Count == 0)
      {
        return false;
      }

      bool result = false;
      if (ResizeMode == ResizeModeInfoTip.ResizeToSingleLineTextBlock)
      {
        // Infinite width yields the width the whole text needs on one line, while the height stays
        // at its laid-out value.
        textBlock.Measure(new Size(double.PositiveInfinity, textBlock.ActualHeight));
        result = textBlock.ActualWidth + textBlock.Margin.Left + textBlock.Margin.Right < textBlock.DesiredSize.Width;
      }
      else if (ResizeMode == ResizeModeInfoTip.ResizeToMultiLineTextBlock)
      {
        // The current width with unlimited height yields the height that all wrapped lines need;
        // if that is more than ActualHeight, lines are cut off.
        textBlock.Measure(new Size(textBlock.ActualWidth, double.PositiveInfinity));
        result = textBlock.ActualHeight < textBlock.DesiredSize.Height;
      }
      else
      {
        // Other modes call TextBlock's non-public GetLineDetails for the first line, but only when
        // layout data is valid and there is at least one line. The last out parameter being above
        // zero is read as trimming.
        if (IsOkToCall_GetLineDetails(textBlock))
        {
          MethodInfo method = typeof(TextBlock).GetMethod("GetLineDetails", BindingFlags.NonPublic | BindingFlags.Instance);
          object[] parameters = { 0, 0, 0, 0, 0 };
          method.Invoke(textBlock, parameters);
          result = (int)parameters[4] > 0;
        }
      }

      return result;
    }

    /// <summary>
    /// Reads the non-public IsLayoutDataValid and LineCount properties by reflection. If either
    /// property is not found, the result is false and the reflective check is skipped.
    /// </summary>
    private bool IsOkToCall_GetLineDetails(TextBlock textBlock)
    {
      bool ret = false;
      PropertyInfo isLayoutDataValidPropInfo = typeof(TextBlock).GetProperty("IsLayoutDataValid", BindingFlags.NonPublic | BindingFlags.Instance);
      if (isLayoutDataValidPropInfo != null)
      {
        object valueRetVal = isLayoutDataValidPropInfo.GetValue(textBlock, null);
        if (valueRetVal != null && valueRetVal is bool)
        {
          ret = (bool)valueRetVal;
        }
      }

      bool lineCountSatisfied = false;
      PropertyInfo lineCountPropInfo = typeof(TextBlock).GetProperty("LineCount", BindingFlags.NonPublic | BindingFlags.Instance);
      if (lineCountPropInfo != null)
      {
        object valueRetVal = lineCountPropInfo.GetValue(textBlock, null);
        if (valueRetVal != null)
        {
          int lineCount = (int)valueRetVal;
          if (lineCount > 0)
          {
            lineCountSatisfied = true;
          }
        }
      }

      return ret && lineCountSatisfied;
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
      // Visibility is decided again on every parent change, so it always follows the text's
      // current trimming. Targets that are not a TextBlock always get a hidden tooltip.
      if (PlacementTarget is TextBlock textBlock)
      {
        if (isTrimmed(textBlock))
        {
          // A show that was hidden before, while its text was not trimmed, is made visible again.
          Visibility = Visibility.Visible;
          AdjustToDPI();
          AdjustSizeAndPosition();
        }
        else
        {
          Visibility = Visibility.Hidden;
        }
      }
      else
      {
        Visibility = Visibility.Hidden;
      }

      base.OnVisualParentChanged(oldParent);
    }

    /// <summary>
    /// This is the same scaling as Zoom: "appZoom" applied to both axes.
    /// </summary>
    private void AdjustToDPI()
    {
      double zoom = (double)Application.Current.FindResource("appZoom");
      LayoutTransform = new ScaleTransform(zoom, zoom);
    }

    private double? baseHorizontalOffset;
    private double? baseVerticalOffset;

    private void AdjustSizeAndPosition()
    {
      // Every placement starts from the offsets the tooltip had before its first one, so the
      // shifts below do not add up over repeated shows.
      if (baseHorizontalOffset == null)
      {
        baseHorizontalOffset = HorizontalOffset;
        baseVerticalOffset = VerticalOffset;
      }
      HorizontalOffset = baseHorizontalOffset.Value;
      VerticalOffset = baseVerticalOffset.Value;

      // A ResizeMode outside these four values skips sizing, but still gets the one-unit left
      // shift and the font binding below.
      switch (ResizeMode)
      {
        case ResizeModeInfoTip.ResizeToParent:
          AdjustSizeAndPositionToParent();
          break;
        case ResizeModeInfoTip.ResizeToDataTemplate:
          AdjustSizeAndPositionToDataTemplate();
          break;
        case ResizeModeInfoTip.ResizeToSingleLineTextBlock:
          AdjustSizeAndPositionToSingleLineTextBlock();
          break;
        case ResizeModeInfoTip.ResizeToMultiLineTextBlock:
          AdjustSizeAndPositionToMultiLineTextBlock();
          break;
      }

      // Moves the tooltip one unit left in every mode, after the mode-specific offsets are
      // applied.
      HorizontalOffset -= 1;

      if (!UseDefaultFont)
        BindFontToTooltip();
    }

    /// <summary>
    /// Lines the tooltip up with where the target's content starts: one unit up, then right and
    /// down by the target's margin and padding. A TextBlock is not a Control, so at most one of the
    /// two padding steps applies. Example: a TextBlock with margin left 3 and top 2, and padding
    /// left 4 and top 1, ends at horizontal base+3+4−1 = base+6 and vertical base−1+2+1 = base+2.
    /// </summary>
    private void AdjustSizeAndPositionToParent()
    {
      VerticalOffset -= 1;
      if (PlacementTarget is FrameworkElement pt)
      {
        VerticalOffset += pt.Margin.Top;
        HorizontalOffset += pt.Margin.Left;
      }

      if (PlacementTarget is TextBlock tt)
      {
        VerticalOffset += tt.Padding.Top;
        HorizontalOffset += tt.Padding.Left;
      }

      if (PlacementTarget is Control ctrl)
      {
        VerticalOffset += ctrl.Padding.Top;
        HorizontalOffset += ctrl.Padding.Left;
      }
    }

    /// <summary>
    /// Gives the tooltip the height of the nearest TreeViewItem or ListBoxItem above the target,
    /// plus 5. It also moves the tooltip up by the target's vertical position inside that item, so
    /// the tooltip's top meets the item's top. Without such an ancestor nothing changes.
    /// </summary>
    private void AdjustSizeAndPositionToDataTemplate()
    {
      var headeredControl = GetHeaderedControl();
      if (headeredControl != null)
      {
        Height = headeredControl.ActualHeight;
        var offset = PlacementTarget.TranslatePoint(new Point(), headeredControl);
        VerticalOffset -= offset.Y;

        //we need to align the content of the tooltip to the vertical alignment of the listboxitem
        if (Content is FrameworkElement elem)
        {
          elem.SetBinding(FrameworkElement.VerticalAlignmentProperty,
                          GUIUtils.GetControlBinding(Control.VerticalContentAlignmentProperty, headeredControl));
        }

        Height += 5;
      }
    }

    protected void AdjustSizeAndPositionToSingleLineTextBlock()
    {
      if (PlacementTarget is TextBlock textBlock)
      {
        // The height is the text's height plus 2, and 5 more is added below; for example, 16
        // becomes 23.
        Height = textBlock.ActualHeight + 2;

        // Translating the target into its own coordinates gives (0, 0), so this step moves the
        // tooltip up by exactly one unit.
        var offset = PlacementTarget.TranslatePoint(new Point(), textBlock);
        VerticalOffset -= offset.Y + 1;

        //we need to align the content of the tooltip to the vertical alignment of the textblock
        if (Content is FrameworkElement elem)
        {
          elem.SetBinding(FrameworkElement.VerticalAlignmentProperty,
                          GUIUtils.GetControlBinding(VerticalAlignmentProperty, textBlock));
        }

        Height += 5;
      }
    }

    protected void AdjustSizeAndPositionToMultiLineTextBlock()
    {
      if (PlacementTarget is TextBlock textBlock)
      {
        // The width starts at the TextBlock's actual width and ends 7 wider. As in the single-line
        // case, the target's offset to itself is zero, so HorizontalOffset does not change here.
        Width = textBlock.ActualWidth;

        var offset = PlacementTarget.TranslatePoint(new Point(), textBlock);
        VerticalOffset -= 1;
        HorizontalOffset -= offset.X;

        //we need to align the content of the tooltip to the horizontal alignment of the textblock
        if (Content is FrameworkElement elem)
        {
          elem.SetBinding(FrameworkElement.HorizontalAlignmentProperty,
                          GUIUtils.GetControlBinding(HorizontalAlignmentProperty, textBlock));
        }

        Width += 7;
      }
    }

    private Control GetHeaderedControl()
    {
      // The predicate accepts TreeViewItem and ListBoxItem ancestors; the caller treats null as
      // none found.
      return GUIUtils.FindAncestor<Control>(PlacementTarget as FrameworkElement,
                                            d => d is TreeViewItem || d is ListBoxItem);
    }

    private void BindFontToTooltip()
    {
      // This is reached only after OnVisualParentChanged has confirmed the target is a TextBlock.
      // Family, size, style and weight are bound, so the full text shows in the same font as the
      // trimmed text.
      var textBlock = PlacementTarget as TextBlock;

      this.SetBinding(Control.FontFamilyProperty,
                                    GUIUtils.GetControlBinding(Control.FontFamilyProperty, textBlock));
      this.SetBinding(Control.FontSizeProperty,
                                    GUIUtils.GetControlBinding(Control.FontSizeProperty, textBlock));
      this.SetBinding(Control.FontStyleProperty,
                                    GUIUtils.GetControlBinding(Control.FontStyleProperty, textBlock));
      this.SetBinding(Control.FontWeightProperty,
                                    GUIUtils.GetControlBinding(Control.FontWeightProperty, textBlock));
    }
  }
}
