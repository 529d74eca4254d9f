using System.Collections.Generic;

namespace ManagedInterfaces
{
	/// <summary>
	/// How a feature is limited by the license, ranging from hidden to fully enabled.
	/// </summary>
	public enum FeatureLimitationType
	{
		undefined,
		invisible,
		advertised,
		excluded,
		limited,
		timelimit,
		sizelimit,
		licOnDem,
		enabled
	}

	/// <summary>
	/// Several groups reuse the same numbers, so values are only meaningful within their own
	/// feature group.
	/// </summary>
	public enum FeatLvl
	{
		/// <summary>
		/// Also equals 0, the same as the lowest level of each group.
		/// </summary>
		______,

		// Record Radio
		R_TimeLimit = 0,
		R_7Stations = 1,
		R_Full = 2,

		// Write
		W_NotAllowed = 0,
		W_RadioOnly = 1,
		W_Full = 2,

		// Search
		S_Limited = 0,
		S_AudioOnly = 1,
		S_LinksOnly = 2,
		S_Full = 3,

		//Capture Video
		CV_FilesLimit = 0,
		CV_SizeLimit = 1,
		CV_FreeSites1 = 2,
		CV_FreeSites2 = 3,
		CV_Full = 4,

		// Smart Capture
		SC_TimeLimit1 = 0,
		SC_TimeLimit2 = 1,
		SC_Full = 2,

		// Capture Audio
		CA_FilesLimit = 0,
		CA_NoStream = 1,
		CA_NoFp = 2,
		CA_Full = 3,

		// Omnitune
		CO_TimeLimit4All = 0,
		CO_FreeVideoOnly = 1,
		CO_TimeLimit4Video = 2,
        CO_Full = 3,

		// Download
		D_TimeLimit = 0,
		D_Full = 1,

		// CD
		CD_Demo = 0,
		CD_Hidden = 1,
		CD_TB_Std = 2,
		CD_Audio = 3,
		CD_Full = 4,

		// TV
		TV_Limited = 0,
		TV_Full = 1,

		// MO
		M_None = 0,
		M_Hidden = 1,
		M_Tagging = 2,
		M_Full = 3,

		// Backup
		B_Demo = 0,
		B_Standard = 1,
		B_SubProduct = 2,
		B_Tormera = 3,
	}

	/// <summary>
	/// License checks for features; the showLicenseDlg and silent flags control whether the user
	/// sees a dialog.
	/// </summary>
	public interface IFeaturesValidator
	{
		// return true if current license has access to the app
		bool isFeatureAllowed(EnumTormeraFeatures feature, bool showLicenseDlg);

		//return true if there is at least one license with Invisible set to False
		bool isFeatureVisible(EnumTormeraFeatures feature);

		bool isFeatureLimited(EnumTormeraFeatures feature);

		/// <summary>
		/// Adds the value to the feature's demo counter, which may show the license dialog if
		/// requested.
		/// </summary>
		void incrementDemoCounter(EnumTormeraFeatures feature, int value, bool showLicenseDlg);
		int getFeatureTimeLimit(EnumTormeraFeatures feature, bool silent);
		void showFeatureTimeLimit(List<EnumTormeraFeatures> featuresList);
		int getFeatureSizeLimit(EnumTormeraFeatures feature, bool silent);


		// Either Time Limit or Size Limit 
		void onLimitExceeded(EnumTormeraFeatures feature);
		void onLimitedMedia(List<EnumTormeraFeatures> featuresList);
	}
}
