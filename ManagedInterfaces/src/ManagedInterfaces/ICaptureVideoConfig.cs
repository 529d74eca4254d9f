/*
 * Video capture settings that mix read-write values with read-only ones, such as the RAM override
 * and the queued-recording testing switches.
 */
namespace ManagedInterfaces
{
	public interface ICaptureVideoConfig
	{
		// from Video_Config
		int VideoCaptureAdvertisementMaxDuration { get; set; }
		bool AvoidAutoRecordVideoCaptureAdvertisements { get; set; }
		CaptureVideoSortOrder ItemsSortOrder { get; set; }
		bool VSyncAnalysis { get; set; }

		//others
		bool IgnoreRamRequirementsToStartRecording { get; }
		bool DebugHotKeysEnabled { get; }
		bool DontShowAverageRamForVideoRecordingDialog { get; set; }
		bool ShowFilterBar { get; set; }
		/// <summary>
		/// Read-only, like the two queued-recording testing values after it.
		/// </summary>
		string QueuedRecordingStorageFilePath { get;  }
		bool QueuedRecordingTestingEnabled { get; }
		int QueuedRecordingTestingTimePerTrack { get; }
		
		string LastSelectedBrowserId { get; set; }
		bool AlwaysUseSelectedBrowser { get; set; }
	}
}
