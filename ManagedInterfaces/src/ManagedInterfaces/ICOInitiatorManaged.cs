/*
 * The callback given to ICOMediatorManaged.SetInitiator, reporting that a critical operation was
 * disturbed.
 */
namespace ManagedInterfaces
{
	public interface ICOInitiatorManaged
	{
		void onCODisturbed();
	}
}
