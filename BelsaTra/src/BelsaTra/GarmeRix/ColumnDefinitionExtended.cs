/*
 * A grid column that can be hidden: while Visible is false, coercion reports Width and MinWidth as
 * zero, and because coercion leaves the set values in place, setting Visible back to true restores
 * them.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
  public class ColumnDefinitionExtended : ColumnDefinition
  {
    public static DependencyProperty VisibleProperty;

    public bool Visible
    {
      get { return (bool)GetValue(VisibleProperty); }
      set { SetValue(VisibleProperty, value); }
    }

    static ColumnDefinitionExtended()
    {
      VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnDefinitionExtended), new PropertyMetadata(true, OnVisibleChanged));

      // A column with no width set defaults to one star, as a plain ColumnDefinition does.
      ColumnDefinition.WidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended),
        new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, CoerceWidth));
      ColumnDefinition.MinWidthProperty.OverrideMetadata(typeof(ColumnDefinitionExtended),
        new FrameworkPropertyMetadata(0.0, null, CoerceMinWidth));
    }

    /// <summary>
    /// Both properties must be re-coerced; zeroing only Width would leave a nonzero MinWidth
    /// holding the column open.
    /// </summary>
    private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // Redetermine the effective width
      obj.CoerceValue(ColumnDefinition.WidthProperty);
      obj.CoerceValue(ColumnDefinition.MinWidthProperty);
    }

    private static object CoerceWidth(DependencyObject obj, object nValue)
    {
      return (obj as ColumnDefinitionExtended).Visible ? nValue : new GridLength(0);
    }

    private static object CoerceMinWidth(DependencyObject obj, object nValue)
    {
      return (obj as ColumnDefinitionExtended).Visible ? nValue : 0.0;
    }
  }
}
