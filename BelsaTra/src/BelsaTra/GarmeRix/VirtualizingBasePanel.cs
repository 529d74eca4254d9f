/*
 * Contract for virtualizing panels: get or set the first visible index and the vertical offset,
 * and read the last visible index.
 */
namespace BelsaTra.GarmeRix
{
  using System.Windows.Controls;

  public abstract class VirtualizingBasePanel : VirtualizingPanel
  {
    public abstract int GetFirstVisibleIndex();
    public abstract void SetFirstVisibleIndex(int index);

    public abstract int GetLastVisibleIndex();

    public abstract double VerticalOffset { get; }

    public abstract void SetVerticalOffset(double offset);
  }
}
