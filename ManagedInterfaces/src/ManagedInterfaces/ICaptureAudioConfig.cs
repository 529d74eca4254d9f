/*
 * Audio capture settings, all read-write except DebugHotKeysEnabled; ShowFilterBar and
 * DebugHotKeysEnabled also appear on ICaptureVideoConfig.
 */
namespace ManagedInterfaces
{
	public interface ICaptureAudioConfig
	{
		// from Audio_Config
		bool ShowFilterBar { get; set; }
		bool ShowItemsInTableView { get; set; }
		bool AutoRecordMp3Links { get; set; }
		bool AutoRecordSoundcardCapture { get; set; }
		int SoundcardCaptureAdvertisementMaxDuration { get; set; }
		bool AvoidAutoRecordSoundcardCaptureAdvertisements { get; set; }
		bool DebugHotKeysEnabled { get; }
	}
}
