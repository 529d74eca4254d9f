using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
  /// <summary>
  /// WrapPanel doesn't support alignment of the content so we cannot make it looks "centered" while resizing
  /// </summary>
  public class AlignableWrapPanel : Panel
  {
    /// <summary>
    /// Alignment applied to every row inside the arranged width; Left by default. It only affects
    /// arrange, so changing it re-arranges without a new measure.
    /// </summary>
    public HorizontalAlignment HorizontalContentAlignment
    {
      get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
      set { SetValue(HorizontalContentAlignmentProperty, value); }
    }
    public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
      "HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(AlignableWrapPanel),
      new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// A row breaks when the next child would push it past the constraint width. With an infinite
    /// width every child stays on one row.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      Size curLineSize = new Size();
      Size panelSize = new Size();
      UIElementCollection children = this.InternalChildren;

      for (int i = 0; i < children.Count; i++)
      {
        UIElement child = children[i];

        //allow children as much size as they need
        child.Measure(constraint);

        Size sz = child.DesiredSize;
        if (curLineSize.Width + sz.Width > constraint.Width) //need to switch to another line
        {
          panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
          panelSize.Height += curLineSize.Height;

          curLineSize = sz;

          // A child wider than the whole line is counted as a finished row of its own, so the
          // running line restarts empty after it.
          if (sz.Width > constraint.Width) // if the element is wider then a line itself
          {
            panelSize.Width = Math.Max(sz.Width, panelSize.Width);
            panelSize.Height += sz.Height;
            curLineSize = new Size();
          }
        }
        else // continue to accumulate a line
        {
          curLineSize.Width += sz.Width;
          curLineSize.Height = Math.Max(sz.Height, curLineSize.Height);
        }
      }

      // the last line size, if any should be added
      panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
      panelSize.Height += curLineSize.Height;

      return panelSize;
    }


    /// <summary>
    /// Must break rows exactly like MeasureOverride, because it works from the DesiredSize values
    /// that pass produced. The full bounds are always returned.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeBounds)
    {
      int firstSibling = 0;
      // Size that would have the current line
      Size curLineSize = new Size();

      // y - coordinate where the next line should be placed
      double y = 0;

      UIElementCollection children = this.InternalChildren;

      for (int i = 0; i < children.Count; i++)
      {
        Size sz = children[i].DesiredSize;

        //need to switch to another line
        if (curLineSize.Width + sz.Width > arrangeBounds.Width)
        {
          // arrange the line
          ArrangeLine(y, curLineSize, arrangeBounds.Width, firstSibling, i );

          y += curLineSize.Height;
          curLineSize = sz;

          // a new line starts
          firstSibling = i;

          // wide elements go to their own line
          if (sz.Width > arrangeBounds.Width)
          {
            // The oversized child is arranged alone, and the next row starts after it.
            ArrangeLine(y, sz, arrangeBounds.Width, i, i + 1);
            y += sz.Height;
            curLineSize = new Size();
            firstSibling = i + 1;
          }

        }
        else // elements keep adding so the line can expand
        {
          curLineSize.Width += sz.Width;
          curLineSize.Height = Math.Max(sz.Height, curLineSize.Height);
        }
      }
      // the last line
      if (firstSibling < children.Count)
        ArrangeLine(y, curLineSize, arrangeBounds.Width, firstSibling, children.Count);

      return arrangeBounds;
    }

    /// <summary>
    /// Places children in [start, end) left to right, each as tall as the row. For example, with
    /// bounds 300 and a row 200 wide, Center gives x = 50 and Right gives x = 100. A row wider than
    /// the bounds gets a negative x.
    /// </summary>
    private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
    {
      double x = 0;
      if (this.HorizontalContentAlignment == HorizontalAlignment.Center)
      {
        x = (boundsWidth - lineSize.Width) / 2;
      }
      else if (this.HorizontalContentAlignment == HorizontalAlignment.Right)
      {
        x = boundsWidth - lineSize.Width;
      }

      UIElementCollection children = this.InternalChildren;
      for (int i = start; i < end; i++)
      {
        UIElement child = children[i];
        child.Arrange(new Rect(x, y, child.DesiredSize.Width, lineSize.Height));
        x += child.DesiredSize.Width;
      }
    }


  }
}
