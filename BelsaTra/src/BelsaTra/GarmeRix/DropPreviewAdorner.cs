/*
 * Shows a line two units high over the adorned element. Its width is taken from adorningElement's
 * rendered size, and it is filled with the brush stored under "TormeraSkinFGColor". Setting
 * LeftOffset or TopOffset asks the containing AdornerLayer to update the adorned element. The
 * layer then uses the translation from GetDesiredTransform, where both offsets are multiplied by
 * the "appZoom" factor.
 */
namespace BelsaTra.GarmeRix
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Media;
  using System.Windows.Shapes;
  using Utils;

  public class DropPreviewAdorner : Adorner
  {
    private Rectangle child;
    private double leftOffset;
    private double topOffset;

    private double zoom = 1;

    public DropPreviewAdorner(UIElement adornedElement, UIElement adorningElement) : base(adornedElement)
    {
      Brush brush = (SolidColorBrush) GUIUtils.GetResource("TormeraSkinFGColor", null);
      child = new Rectangle();
      // The width is fixed here, so a later size change of adorningElement does not resize the
      // line.
      child.Width = adorningElement.RenderSize.Width;
      child.Height = 2;
      child.Fill = brush;
      // The line does not take hit tests, so mouse input reaches the elements underneath it.
      child.IsHitTestVisible = false;
      zoom = Application.Current.TryFindResource("appZoom") as double? ?? 1;
    }

    public double LeftOffset
    {
      get => leftOffset;
      set
      {
        leftOffset = value;
        UpdatePosition();
      }
    }

    public double TopOffset
    {
      get => topOffset;
      set
      {
        topOffset = value;
        UpdatePosition();
      }
    }

    protected override int VisualChildrenCount => 1;

    #region Overrides

    public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
    {
      var result = new GeneralTransformGroup();
      result.Children.Add(base.GetDesiredTransform(transform));
      // Example: TopOffset 20 at appZoom 1.25 moves the line down 25.
      result.Children.Add(new TranslateTransform(LeftOffset * zoom, TopOffset * zoom));
      return result;
    }

    protected override Size MeasureOverride(Size constraint)
    {
      child.Measure(constraint);
      return child.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      child.Arrange(new Rect(finalSize));
      return finalSize;
    }

    protected override Visual GetVisualChild(int index)
    {
      return child;
    }

    #endregion

    private void UpdatePosition()
    {
      // Until the adorner is in a layer, the update is skipped; the stored offsets are still used
      // whenever GetDesiredTransform is next called.
      if (Parent is AdornerLayer adornerLayer)
        adornerLayer.Update(AdornedElement);
    }
  }
}
