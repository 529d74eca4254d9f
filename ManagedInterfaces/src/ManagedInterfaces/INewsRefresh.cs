/*
 * A single parameterless call that asks the implementer to reload its news addresses.
 */
namespace ManagedInterfaces
{
	public interface INewsRefresh
	{
		void RefreshNewsURLs();
	}
}
