namespace ManagedInterfaces
{
	/// <summary>
	/// Types of the module contracts; the host fills and reads them.
	/// </summary>
	public enum CriticalOperationType
	{
	}

	public enum CaptureVideoSortOrder
	{
	}

	public enum EMfcOptionsPages
	{
	}

	public enum EnumPluginState
	{
	}

	public class AdaptiveStreamingJoinResult
	{
	}

	public class DownloadingSearchLinkData
	{
	}

	public class ArtistAlbumTrackInfo
	{
	}

	public interface ITormeraKernel
	{
	}

	/// <summary>
	/// The main tabs; SkinHelper builds the tab dependent resource keys from these names.
	/// </summary>
	public enum TormeraTabs
	{
		dashboard,
		radio,
		music,
		podcasts,
		movies_entertainment,
		media_files,
		capture_video,
		capture_audio,
		convert,
		playlist,
		tv,
		tormera_apps
	}
}
