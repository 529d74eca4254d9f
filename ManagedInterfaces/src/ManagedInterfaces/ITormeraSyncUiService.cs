/*
 * Two calls that show and close a please-wait indicator.
 */
namespace ManagedInterfaces
{
	public interface ITormeraSyncUiService
	{
		void ShowPleaseWait();
		void ClosePleaseWait();
	}
}
