using System.IO;
using System.Windows;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Reads the data that the drag-and-drop of the lists carries. Each format has a public name,
    /// so whoever starts a drag (a playlist's getDraggedDataObject) writes the data under it.
    /// </summary>
    public static class GenUtils
    {
        /// <summary>
        /// The element a list drag started from, written by WPFListBoxDragDropManager.
        /// </summary>
        public const string DragSourceFormat = "{D40E0891-C894-4482-9DF3-BB91660BAA4E}";
        public const string MOPFilePathsFormat = "BelsaTra.MOPFilePaths";
        public const string MOPCachedFilesFormat = "BelsaTra.MOPCachedFiles";
        public const string MOPPlaylistsFormat = "BelsaTra.MOPPlaylists";
        public const string SearchLinksFormat = "BelsaTra.SearchLinks";

        public static T GetDragSource<T>(IDataObject data) where T : class
        {
            return GetData(data, DragSourceFormat) as T;
        }

        public static string[] GetDragMOPFilePaths(IDataObject data)
        {
            return GetData(data, MOPFilePathsFormat) as string[];
        }

        public static string[] getDragMOPCachedFiles(IDataObject data)
        {
            return GetData(data, MOPCachedFilesFormat) as string[];
        }

        /// <summary>
        /// The paths of files dragged from the shell or any other program.
        /// </summary>
        public static string[] GetDragFilePaths(IDataObject data)
        {
            return GetData(data, DataFormats.FileDrop) as string[];
        }

        public static string[] getDragMOPPlaylists(IDataObject data)
        {
            return GetData(data, MOPPlaylistsFormat) as string[];
        }

        public static MemoryStream GetDragSearchLinks(IDataObject data)
        {
            return GetData(data, SearchLinksFormat) as MemoryStream;
        }

        private static object GetData(IDataObject data, string format)
        {
            return data != null && data.GetDataPresent(format) ? data.GetData(format) : null;
        }
    }
}
