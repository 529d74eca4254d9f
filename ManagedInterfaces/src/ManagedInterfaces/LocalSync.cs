namespace ManagedInterfaces
{
	public enum MoFunctionsLocation
	{
		MoTab = 0,
		PlaylistTab = 1,
		Miniplay = 2,
		ItemDisplay = 3
	}

	/// <summary>
	/// The numbers are fixed; keep them stable when adding actions.
	/// </summary>
	public enum TagsMenuActions
	{
		SwitchEditMode = 0,
		SaveCurrent = 1,
		ResetCurrent = 2,
		SaveAll = 3,
		ResetAll = 4,
		TagsFromInternet = 5,
		Anywhere = 6,
		CleanDuplicates = 7,
		RescanContent = 8
	}

	/// <summary>
	/// Defines Moview name quality. The higher value is better.
	/// Warning. This enum must be same as NameQuality in Q:\shared\core\JobProcessing\MovieUtils.h
	/// </summary>
	public enum MovieNameQuality
	{
		NoMovie = 0,
		MovieNoName,
		MovieGoodName,
		MoviePerfectName
	};
}
