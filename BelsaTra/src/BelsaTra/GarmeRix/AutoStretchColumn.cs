/*
 * Makes grid view columns share the width left over in their container: each AutoStretchColumn
 * gets an equal part of the space not taken by the other columns and a visible vertical scroll
 * bar. Setting Container hooks the container's Loaded and SizeChanged events and its scroll
 * viewer's ScrollChanged event, and each of them re-runs the Width coercion, which does the
 * measuring.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
  public class AutoStretchColumn : GridViewColumn
  {
    public static readonly DependencyProperty ContainerProperty;
    static AutoStretchColumn()
    {

      ContainerProperty = DependencyProperty.Register("Container", typeof(ItemsControl), typeof(AutoStretchColumn),
        new FrameworkPropertyMetadata(null, OnContainerChanged));

      GridViewColumn.WidthProperty.OverrideMetadata(typeof(AutoStretchColumn),
        new FrameworkPropertyMetadata(null, OnCoerceWidth));

    }


    /// <summary>
    /// Finds the column collection of a ListView whose View is a GridView, or of a ColumnTreeView;
    /// any other container yields null, and the coercion then keeps the requested width.
    /// </summary>
    private static GridViewColumnCollection getColumns(ItemsControl container)
    {
      if (container is ListView)
      {
        var gv = (container as ListView).View as GridView;
        if (gv != null)
          return gv.Columns;
      }
      else if (container is ColumnTreeView)
        return (container as ColumnTreeView).Columns;

      return null;

    }
    /// <summary>
    /// Example: a scroll viewer 500 wide with its vertical bar shown at 17, other columns 100 and
    /// 83, and two stretch columns give otherColumnsWidth 200, so each stretch column gets (500 -
    /// 200) / 2 = 150. Before the container is loaded, or when the other columns already fill it,
    /// the requested width passes through unchanged.
    /// </summary>
    private static object OnCoerceWidth(DependencyObject depObject, object baseValue)
    {
      AutoStretchColumn column = depObject as AutoStretchColumn;
      ItemsControl container = column.Container;

      if (container != null && container.IsLoaded)
      {
        GridViewColumnCollection columns = getColumns(container);
        if (columns != null)
        {
          double otherColumnsWidth = 0;

          // a visible vertical scroll bar takes part of the width as well
          ScrollViewer sv = FindScrollViewer(container);
          if (sv != null)
          {
            if (sv.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
              otherColumnsWidth = SystemParameters.VerticalScrollBarWidth;
            }
          }

          int autoStretchColumnsCount = 0;
          foreach (GridViewColumn gvc in columns)
          {
            if (gvc is AutoStretchColumn)
              autoStretchColumnsCount++;
            else
              otherColumnsWidth += gvc.ActualWidth;
          }

          if (container.ActualWidth > otherColumnsWidth)
          {
            if (sv != null && sv.ActualWidth > otherColumnsWidth)
              return (sv.ActualWidth - otherColumnsWidth) / autoStretchColumnsCount;
            else
              return (container.ActualWidth - otherColumnsWidth) / autoStretchColumnsCount;
          }
        }
      }
      return baseValue;
    }

    /// <summary>
    /// Depth-first search of the visual tree that returns the first ScrollViewer met; it finds none
    /// before the container's template has been applied.
    /// </summary>
    private static ScrollViewer FindScrollViewer(DependencyObject parent)
    {
      int childCount = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < childCount; i++)
      {
        var child = VisualTreeHelper.GetChild(parent, i);
        if (child is ScrollViewer)
        {
          return child as ScrollViewer;
        }
        ScrollViewer sv = FindScrollViewer(child);
        if (sv != null)
        {
          return sv;
        }
      }
      return null;

    }

    public ItemsControl Container
    {
      get { return (ItemsControl)GetValue(ContainerProperty); }
      set { SetValue(ContainerProperty, value); }
    }

    /// <summary>
    /// Only a non-null new container is wired up. The handlers keep calling CoerceValue so Width
    /// follows the container's size and scroll bar, and the final CoerceValue applies the rule at
    /// once.
    /// </summary>
    private static void OnContainerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      AutoStretchColumn column = sender as AutoStretchColumn;
      if (column != null && e.NewValue != null)
      {
        ItemsControl container = e.NewValue as ItemsControl;
        if (column.Container == container) // check to see whether changing occured on the right container and column, for example Container could be changed twice        
        {
          if (!container.IsLoaded)
          {
            container.Loaded += delegate (Object a, RoutedEventArgs b)
            {
              column.CoerceValue(GridViewColumn.WidthProperty);
            };
          }
          // initial width should be set to some value to have horizontal scroll after loading
          column.Width = container.ActualWidth;
          container.SizeChanged += delegate (Object a, SizeChangedEventArgs b)
          {
            column.CoerceValue(GridViewColumn.WidthProperty);
          };

          // The scroll viewer is looked up now, so it is hooked only if the container's visual
          // tree already holds one at this point.
          ScrollViewer sv = FindScrollViewer(container);
          if (sv != null)
          {
            sv.ScrollChanged += delegate (Object a, ScrollChangedEventArgs b)
            {
              column.CoerceValue(GridViewColumn.WidthProperty);
            };
          }
        }

        column.CoerceValue(GridViewColumn.WidthProperty);
      }
    }
  }
}
