/*
 * Derives from ObservableCollection<T> and adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace PluginsManager
{
	public class MTObservableCollection<T> : ObservableCollection<T>
	{
	}
}
