/*
 * Lets an action report whether it is running and remove its own registration.
 */
namespace ManagedInterfaces
{
	public interface ITormeraAction
	{
		void setActionStatus(bool isRunning);
		void unregisterAction();
	}
}
