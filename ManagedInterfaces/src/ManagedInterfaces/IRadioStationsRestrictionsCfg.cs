/*
 * Station filter settings kept twice, once for browsing and once for mass ripping. Each mode has a
 * minimum bitrate and an enable flag for each of MP3, AAC and WMA, plus a song detection rate and
 * a complete-songs flag. Alongside these are the view, simple-mode, multi-stream and blacklist
 * settings.
 */
using System;

namespace ManagedInterfaces
{
	public interface IRadioStationsRestrictionsCfg
	{
		Int32 getCurrentSettingsView();
		void setCurrentSettingsView(Int32 settings);

		Int32 getRadioSettingsSimpleMode();
		void setRadioSettingsSimpleMode(Int32 value);

		Int32 getMinMP3BrowseBitrate();
		Int32 getMinAACBrowseBitrate();
		Int32 getMinWMABrowseBitrate();

		/// <summary>
		/// These setters list WMA before AAC, while the getters above list AAC first, so match
		/// members by name and not by position.
		/// </summary>
		void setMinMP3BrowseBitrate(Int32 bitrate);
		void setMinWMABrowseBitrate(Int32 bitrate);
		void setMinAACBrowseBitrate(Int32 bitrate);

		Boolean getEnableMP3Browse();
		Boolean getEnableWMABrowse();
		Boolean getEnableAACBrowse();

		void setEnableMP3Browse(Boolean b);
		void setEnableWMABrowse(Boolean b);
		void setEnableAACBrowse(Boolean b);

		Int32 getMinMP3MassRippingBitrate();
		Int32 getMinAACMassRippingBitrate();
		Int32 getMinWMAMassRippingBitrate();

		void setMinMP3MassRippingBitrate(Int32 bitrate);
		void setMinWMAMassRippingBitrate(Int32 bitrate);
		void setMinAACMassRippingBitrate(Int32 bitrate);

		Boolean getEnableMP3MassRipping();
		Boolean getEnableWMAMassRipping();
		Boolean getEnableAACMassRipping();

		void setEnableMP3MassRipping(Boolean b);
		void setEnableWMAMassRipping(Boolean b);
		void setEnableAACMassRipping(Boolean b);

		Int32 getShowMultiStreamsFilter();
		void setShowMultiStreamsFilter(Int32 multi);

		/// <summary>
		/// The rates are plain Int32 values, and no range is fixed here.
		/// </summary>
		Int32 getBrowsingSongDetectionRate();
		void setBrowsingSongDetectionRate(Int32 rate);
		Int32 getMassRippingSongDetectionRate();
		void setMassRippingSongDetectionRate(Int32 rate);

		Boolean getBrowsingRecordabilityStationsCompleteSongs();
		void setBrowsingRecordabilityStationsCompleteSongs(Boolean b);
		Boolean getMassRippingRecordabilityStationsCompleteSongs();
		void setMassRippingRecordabilityStationsCompleteSongs(Boolean b);

		/// <summary>
		/// The setter comes before the getter here, the reverse of the rest of this interface.
		/// </summary>
		void setShowBlackListedStations(Boolean b);
		Boolean getShowBlackListedStations();
	}
}
