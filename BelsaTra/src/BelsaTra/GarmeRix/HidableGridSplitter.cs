/*
 * Collapses a neighbouring grid column when the splitter becomes invisible and reopens it when it
 * becomes visible again. Direction chooses the column after or before the splitter's own; on
 * initialization the neighbour's Width and MinWidth are stored, hiding sets both to zero after
 * saving any nonzero width, and showing writes the stored values back. Nothing happens with
 * Direction None, outside a Grid, or when the neighbour index falls outside the column list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
  public class HidableGridSplitter : GridSplitter
  {
    public enum GridExpanderDirection { None, Next, Previous };
    public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(GridExpanderDirection), typeof(HidableGridSplitter),
      new PropertyMetadata(GridExpanderDirection.None, OnDirectionPropertyChanged));
    public GridExpanderDirection Direction
    {
      get { return (GridExpanderDirection)GetValue(DirectionProperty); }
      set { SetValue(DirectionProperty, value); }
    }
    private static void OnDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Values to restore on the neighbour column: _width is refreshed each time the column is
    /// hidden while still open, _minWidth only at initialization.
    /// </summary>
    private GridLength _width;
    private double _minWidth;

    public HidableGridSplitter()
      : base()
    {
      IsVisibleChanged += new DependencyPropertyChangedEventHandler(HideableGridSplitter_IsVisibleChanged);
      Initialized += new EventHandler(HideableGridSplitter_Initialized);
    }

    private void HideableGridSplitter_Initialized(object sender, EventArgs e)
    {
      Grid parent = Parent as Grid;
      if (parent == null)
        return;
      int column = Grid.GetColumn(this);
      ColumnDefinition columnRep = null;
      if (Direction == GridExpanderDirection.Next)
      {
        if (column + 1 >= parent.ColumnDefinitions.Count)
          return;
        columnRep = parent.ColumnDefinitions[column + 1];
      }
      else if (Direction == GridExpanderDirection.Previous)
      {
        if (column - 1 < 0)
          return;
        columnRep = parent.ColumnDefinitions[column - 1];
      }
      if (columnRep != null)
      {
        _width = columnRep.Width;
        _minWidth = columnRep.MinWidth;
      }

    }

    public void ChangeVisibility(Visibility vs)
    {
      Grid parent = Parent as Grid;
      if (parent == null)
        return;
      ColumnDefinition columnRep = null;
      int column = Grid.GetColumn(this);

      if (Direction == GridExpanderDirection.Next)
      {
        if (column + 1 >= parent.ColumnDefinitions.Count)
          return;
        columnRep = parent.ColumnDefinitions[column + 1];
      }
      else if (Direction == GridExpanderDirection.Previous)
      {
        if (column - 1 < 0)
          return;
        columnRep = parent.ColumnDefinitions[column - 1];
      }

      if (columnRep == null)
        return;

      if (vs == Visibility.Visible)
      {
        columnRep.MinWidth = _minWidth;
        columnRep.Width = _width;
      }
      else
      {
        // The minimum is cleared so it cannot hold the column open. The current width is saved
        // first, so a width dragged by the user comes back; a column already hidden keeps the
        // width saved before.
        columnRep.MinWidth = 0;
        if (columnRep.Width != new GridLength(0))
          _width = columnRep.Width;
        columnRep.Width = new GridLength(0);
      }
    }

    /// <summary>
    /// IsVisibleChanged also fires when an ancestor is hidden or shown, but the splitter's own
    /// Visibility is passed, so the column then follows that value rather than whether the splitter
    /// is actually shown.
    /// </summary>
    void HideableGridSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      ChangeVisibility(this.Visibility);
    }
  }
}
