/*
 * A single parameterless call that opens the radio settings dialog.
 */
namespace ManagedInterfaces
{
	public interface IRadioSettingsStarter
	{
		void ShowRadioSettingsDialog();
	}
}
