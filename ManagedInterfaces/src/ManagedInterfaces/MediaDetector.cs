/*
 * IMediaDetector takes raw device-change wParam and lParam values and keeps listeners, whose
 * interface receives media insert and remove callbacks.
 */
using System;

namespace ManagedInterfaces
{
	public interface IMediaDetectorListener
	{
		void onMediaInserted(string driveLetter, string volumeName);
		void onMediaRemoved(string driveLetter);
	}

	public interface IMediaDetector
	{
		void deviceChanged(IntPtr wParam, IntPtr lParam);

		void addListener(IMediaDetectorListener listener);
		void removeListener(IMediaDetectorListener listener);
	}
}
