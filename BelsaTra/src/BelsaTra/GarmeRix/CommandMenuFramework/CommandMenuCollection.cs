using System.Collections.ObjectModel;
using System.Windows;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
  /// <summary>
  /// Typisierte Collection für das Attached Property <see cref="OverlayHelper.AdditionalCommandMenusProperty"/>.
  /// </summary>
  public class CommandMenuCollection : Collection<CommandMenu>
  {
    /// <summary>
    /// The element the collection is assigned to. Menus added or removed after the assignment,
    /// such as those that markup adds to the collection the getter created, are registered or
    /// unregistered on it at once.
    /// </summary>
    internal DependencyObject Owner { get; set; }

    protected override void InsertItem(int index, CommandMenu item)
    {
      base.InsertItem(index, item);
      OverlayHelper.RegisterCommandMenu(Owner, item);
    }

    protected override void RemoveItem(int index)
    {
      OverlayHelper.UnregisterCommandMenu(Owner, this[index]);
      base.RemoveItem(index);
    }

    protected override void ClearItems()
    {
      foreach (CommandMenu item in this)
        OverlayHelper.UnregisterCommandMenu(Owner, item);
      base.ClearItems();
    }
  }
}
