/*
 * Draws a rectangle filled with the given brush over part of an adorned element. The rectangle
 * takes its size from childRect, but its position comes from a translation added in
 * GetDesiredTransform rather than from arrangement. That translation is scaled by the
 * application's "appZoom" resource, which Init reads once, so the rectangle stays in place when
 * the layout is zoomed.
 */
namespace BelsaTra.GarmeRix
{
  using System.Windows;
  using System.Windows.Documents;
  using System.Windows.Media;

  public class BrushAdorner : Adorner
  {
    private UIElement _child;
    private Rect _childRect;
    private double zoom = 1;

    public BrushAdorner(UIElement owner, SolidColorBrush brush, Rect childRect) : base(owner)
    {
      Init(brush, childRect);
    }

    private void Init(SolidColorBrush brush, Rect childRect)
    {
      _childRect = childRect;
      _child = new System.Windows.Shapes.Rectangle {Width = childRect.Width, Height = childRect.Height, Fill = brush};
      AddVisualChild(_child);
      // If the resource is missing or is not a double, zoom stays 1.
      zoom = Application.Current.TryFindResource("appZoom") as double? ?? 1;
    }

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index)
    {
      return _child;
    }

    protected override Size MeasureOverride(Size finalSize)
    {
      _child.Measure(finalSize);
      return _child.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      _child.Arrange(new Rect(_child.DesiredSize));
      return finalSize;
    }

    public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
    {
      var result = new GeneralTransformGroup();
      result.Children.Add(base.GetDesiredTransform(transform));
      // Example: childRect at (10, 4) with appZoom 1.5 moves the rectangle by (15, 6).
      result.Children.Add(new TranslateTransform(_childRect.X * zoom, _childRect.Y * zoom));
      return result;
    }
  }
}
