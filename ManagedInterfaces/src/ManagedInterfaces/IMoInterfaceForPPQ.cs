/*
 * Post-processing queue entry points into the music organizer. Adding a file returns a PPQJob and
 * takes the same duplicate list type that deleteTormeraFiles accepts.
 */
namespace ManagedInterfaces
{
	public interface IMoInterfaceForPPQ
	{
		PostProcessing.PPQJob addTormeraFileToMO(SolneTor.TormeraItemData itemData, IMedialoadItem medialoadItem, System.Collections.Generic.List<MoFileInfo> duplicateFilesList);

		void deleteTormeraFiles(System.Collections.Generic.List<MoFileInfo> duplicateFilesList);

		int createWishlistSession(string wishlistName);
	}
}
