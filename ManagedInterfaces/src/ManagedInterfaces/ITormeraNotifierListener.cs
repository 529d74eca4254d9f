/*
 * Three parameterless callbacks for notifier start, notifier stop and auto-start changes.
 */
namespace ManagedInterfaces
{
	public interface ITormeraNotifierListener
	{
		void onTormeraNotifierStarted();
		void onTormeraNotifierStopped();
		void onTormeraNotifierAutoStartChanged();
	}
}
