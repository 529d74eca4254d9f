/*
 * A change callback that carries a device identifier and a description of the changes, both as
 * strings.
 */
namespace ManagedInterfaces
{
	public interface IMBSInfoChangedNotifier
	{
		void mbsInfoChanged(string device, string changes);
	}
}
