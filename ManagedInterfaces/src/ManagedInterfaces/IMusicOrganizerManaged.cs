/*
 * Contract for the music organizer: collection state, tab and device selection, dropping of file
 * paths, the tags menu, and queries for artists, categories, tracks and duplicates.
 */
using System.Collections.Generic;

namespace ManagedInterfaces
{
	public interface IMusicOrganizerManaged
	{
		bool isOwnCollectionEmpty();
		bool hasUnsavedTags();
		void setTab(TormeraTabViews tab);
		void onActiveTabStateChanged();
		/// <summary>
		/// Takes the same path array as Drop_SecondDeviceActivated below, so a caller can classify
		/// a drop before performing it.
		/// </summary>
		ETypeOfMODraggedFiles_SecondDeviceActivated GetTypeOfDraggedFiles_SecondDeviceActivated(string[] dragFilePaths);
		void Drop_SecondDeviceActivated(string[] dragFilePaths, bool copyToSecondDevice);
		bool SecondDeviceIsEjected();
		void DropToMOTab(bool toMusicTab, string[] dragFilePaths);
		void LoadSkin();
		void setActiveDevice(char drive);
		bool scanMusicCollection(string installerMusicCollectionFolder);
		/// <summary>
		/// Takes a MoFunctionsLocation, so the menu state is asked for one place at a time. The
		/// parameter of onTagsMenuAction can be omitted, and it is then null.
		/// </summary>
		TagsMenuActionsState getTagsMenuActionsState(MoFunctionsLocation location);
		void onTagsMenuAction(TagsMenuActions action, object parameter = null);
		IEnumerable<string> getMusicCollectionGenresList();

		List<string> getMusicArtists();
		List<MoArtistInfo> getMusicArtistsInfo(string filter);	// filter examples: "5,4,3" "starred" "Starred-10-years"
		List<MaeCategoryInfo> getMaeCategoriesInfo(string filter);  // filter examples: "none"

		List<MoFileInfo> getTracks(string filter, bool musicTracks);  // filter examples: "none", "artist:Taylor Swift"
		MoFileInfo getBestDuplicate(string artist, string title, bool isVideo);
		bool setReviewedFlag(string path, bool value);
		bool cutTrack(string path);
		bool setMovieTags(string uid, TagsViewModel tags);
		void getDuplicateFilesInfo(DuplicateFilesPathsInfo filePaths);
	}
}
