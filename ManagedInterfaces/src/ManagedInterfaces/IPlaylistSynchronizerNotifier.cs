/*
 * Two parameterless callbacks: one for an account change and one for a refresh.
 */
namespace ManagedInterfaces
{
	public interface IPlaylistSynchronizerNotifier
	{
		void playlistSynchronizerAccountChanged();
		void playlistSynchronizerRefresh();
	}
}
