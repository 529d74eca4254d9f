namespace ManagedInterfaces
{
	/// <summary>
	/// Settings shared by all modules, including legal-warning flags and service addresses.
	/// </summary>
	public interface ICommonConfig
	{
		bool ShowLegalWarning_SearchMusicRecord { get; set; }
		bool ShowLegalWarning_MusicWishes { get; set; }
		bool ShowLegalWarning_SaveMusic { get; set; }
		/// <summary>
		/// Compared per major version, so it turns true again after each major upgrade.
		/// </summary>
		bool IsFirstRunOfCurrentMajorVersion { get; set; }
		int MusicUniverseDataFileVersion { get; set; }

		string getMusicBrainzWebServiceUrl();
		string getArtistQueryWebServiceUrl();

		/// <summary>
		/// Get complete path for a temp folder on local disk
		/// </summary>
		/// <returns>action is expected to handle the result in the Native side</returns>
		string getTempFolder();

		/// <summary>
		/// Get complete path for application's data on the local user's disk
		/// </summary>
		/// <returns>action is expected to handle the result in the Native side</returns>
		string getCommonAppDataPath();

		/// <summary>
		/// Get complete path for application's synced data folder on the local user's disk
		/// Changed in case of domain account (new users) to the documents folder (old users keep appdata folder)
		/// </summary>
		/// <returns>path to the sync-able folder, on the local user's disk</returns>
		string getLocalSyncDataPath();

		/// <summary>
		/// Show populated but unfiltered wishlist state in the wishlist entry panel on the JumpStartPage
		/// Wishlist state is displayed in two cases:
		/// 1. When there are wish candidates to populate the WISHABLE_SONGS_DIC 
		/// 2. When the Show Unfiltered flag is true
		/// Users shouldn't know about the Show Unfiltered flag so, default to false
		/// </summary>
		/// <returns></returns>
		bool getDebugShowUnfilteredWishlistState();

		/// <summary>
		/// Checks whether certificate validation will be done.
		/// This setting is valid only if the registry has value of ValidateServerCertificate = n(not y). For production, it is not set by default, which means that the default behavior is validation of server certificates.
		/// Developers may set it temporary as they please
		/// </summary>
		/// <returns></returns>
		bool getValidateServerCertificate();

		bool getShowPinCategoriesWarningMessage();
		void setShowPinCategoriesWarningMessage(bool b);

		string getUDETestServer();

		/// <summary>
		/// The login password is stored alongside the other settings, so it is handled the same way
		/// as they are.
		/// </summary>
		string getLoginPassword();
		void setLoginPassword(string value);

		int getForcedMainWndMinHeight();

		bool getArtistBrowserImagesEnhancedLook();	
	}
}
