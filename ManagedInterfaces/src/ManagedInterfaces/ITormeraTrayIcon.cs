/*
 * Shows or hides the tray icon through two parameterless calls.
 */
namespace ManagedInterfaces
{
	public interface ITormeraTrayIcon
	{
		void Show();
		void Hide();
	}
}
