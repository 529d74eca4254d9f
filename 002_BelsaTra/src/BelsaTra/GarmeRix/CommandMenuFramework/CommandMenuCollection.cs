using System.Collections.ObjectModel;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
  /// <summary>
  /// Typisierte Collection für das Attached Property <see cref="OverlayHelper.AdditionalCommandMenusProperty"/>.
  /// </summary>
  public class CommandMenuCollection : Collection<CommandMenu>
  {
  }
}
