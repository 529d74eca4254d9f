/*
 * Declares the settings contracts for automatic radio ripping. IAutoRipConfig is the entry point:
 * its first three getters hand out narrower views for ripping thresholds, station restrictions and
 * the left-side restriction panel. Most of its other values come as getter and setter pairs, while
 * some, such as the debug switches and the app data folder, can only be read.
 */
using System;

namespace ManagedInterfaces
{
	public interface IRadioLeftSideRestrictionConfig
	{
		string getRestrictionType();
		void setRestrictionType(string restrictionType);
		int getColumnView();
		void setColumnView(int colCnt);
	}
	/// <summary>
	/// Every member is read-only, so thresholds can be read through this view but never changed
	/// through it.
	/// </summary>
	public interface IRippingThresholdConfig
	{
		int UnitTime { get; }
		int UnitTimeRel { get; }
		int BadLimit { get; }
		int GoodLimit { get; }
		int BadLimitThresholdRel { get; }
		int GoodLimitThresholdRel { get; }
	}
	public interface IAutoRipConfig
	{
		IRippingThresholdConfig getRippingThresholdConfig();
		IRadioStationsRestrictionsCfg getRadioStationsRestrictionsCfg();
		IRadioLeftSideRestrictionConfig getRadioLeftSideRestrictionCfg();
		Int32 getSoftStopTimeOut();

		bool getDontBotherQualityWarning();

		/// <summary>
		/// Returns a String, not an Int32 like getMaxNrOfServers below.
		/// </summary>
		String getListServersCount();
		Int32 getMaxNrOfServers();
		void setMaxNrOfServers(Int32 n);
		bool getLimitServers();
		void setLimitServers(bool blimit);
		bool getNoLimitAutoRipRipping();
		void setNoLimitAutoRipRipping(bool b);
		Int32 getUserBandwidth();
		void setUserBandwidth(Int32 band);
		bool getLimitBandwidth();
		void setLimitBandwidth(bool v);
		String getBandwidthLimits();

		bool getDebugShowRipCutSDK();
		bool getDebugDoNotStartPlayStationOnForwardBtn();

		String getAutoRipLocalAppDataFolder();

		Int32 getSortType();
		void setSortType(Int32 sortType);
		Int32 CurrentSingleStationTab { get; set; }

		bool getNoLimitJob();
		void setNoLimitJob(bool b);

		bool StopStationIfLongSong { get; set; }
		Int32 MaxSongLengthMinutes { get; set; }

		bool getShowOnlyLocalHistoryTracks();
		void setShowOnlyLocalHistoryTracks(bool showOnlyLocalHistoryTracks);
	}

	public interface IAutoRipper4TrackCutRealignmentManager
	{
		void stopStreamWishHunting(string streamUID);
		void sendPPQItemBackToAutorip(SolneTor.RippedFileData ripFIleDate);
	}
}
