/*
 * Keeps a GridView column at one width. The coerce callback on Width stores the first width set
 * and returns it for every later value, so later changes have no effect.
 */
namespace BelsaTra.GarmeRix
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  public class FixedWidthColumn : GridViewColumn
  {
    static FixedWidthColumn()
    {

      WidthProperty.OverrideMetadata(typeof(FixedWidthColumn),
                                     new FrameworkPropertyMetadata(null, OnCoerceWidth));
    }

    /// <summary>
    /// NaN means no width has been captured yet.
    /// </summary>
    private double fixedWidth = Double.NaN;
    private static object OnCoerceWidth(DependencyObject depObject, object baseValue)
    {
      if (depObject is FixedWidthColumn)
      {
        FixedWidthColumn control = (FixedWidthColumn)depObject;
        //on the first Width set, stores the value as the fixed width
        if (Double.IsNaN(control.fixedWidth))
        {
          control.fixedWidth = (double)baseValue;
          control.Width = control.fixedWidth;
        }
        return control.fixedWidth; //Returns the fixed width always
      }
      return baseValue;
    }
  }
}
