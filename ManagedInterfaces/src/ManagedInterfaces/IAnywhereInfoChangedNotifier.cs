/*
 * A single callback with no arguments, so it signals a change without carrying any data.
 */
namespace ManagedInterfaces
{
	public interface IAnywhereInfoChangedNotifier
	{
		void anywhereInfoChanged();
	}
}
