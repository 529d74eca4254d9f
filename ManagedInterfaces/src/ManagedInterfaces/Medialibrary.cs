/*
 * An item passed to IMoInterfaceForPPQ.addTormeraFileToMO. Obtaining and exporting each have a
 * success call and a failure call, and checkExportingState returns one of four states numbered 0
 * to 3.
 */
namespace ManagedInterfaces
{
	public enum MedialoadExportingState
	{
		Error = 0,
		WaitingForServer,
		AddToCollection,
		OverwriteWorstDuplicate
	}

	public interface IMedialoadItem
	{
		string getMedialoadItemID();
		ArtistAlbumTrackInfo getMedialoadItemTags();
		bool setObtained(long fileSizeInBytes);
		void setFailedObtaining(string reason);
		MedialoadExportingState checkExportingState();
		void CompletedExporting();
		void setFailedExporting(string reason);

		string getWishlistUID();
	}
}
