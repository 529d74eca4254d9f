namespace ManagedInterfaces
{
	/// <summary>
	/// Types of the music organizer contracts; the host fills and reads them.
	/// </summary>
	public enum TormeraTabViews
	{
	}

	public enum ETypeOfMODraggedFiles_SecondDeviceActivated
	{
	}

	public class MoFileInfo
	{
	}

	public class TagsMenuActionsState
	{
	}

	public class MoArtistInfo
	{
	}

	public class MaeCategoryInfo
	{
	}

	public class TagsViewModel
	{
	}

	public class DuplicateFilesPathsInfo
	{
	}
}
