using System.Windows;

namespace BelsaTra.Utils
{
    /// <summary>
    /// How a list accepts the data dragged over it: not at all, as a whole, or at the drop index.
    /// </summary>
    public enum DragDropPlaylistType
    {
        NoDrop,
        GeneralDrop,
        AtIndexDrop
    }

    /// <summary>
    /// The playlist behind a WPFListBox: decides what may be dragged and dropped and takes the
    /// drops. The program hands it in through WPFListBox.SetIDragDropPlaylist.
    /// </summary>
    public interface IDragDropPlaylist
    {
        bool isDraggableItem(int containerIndex);
        DataObject getDraggedDataObject();
        bool isDropAllowed(IDataObject data);
        DragDropPlaylistType isDropEnabled(IDataObject data, int dropIndex);
        void doFilesDropOnListBox(string[] files, int dropIndex, bool fromSameListBox);
        void onPlaylistsDropOnListBox(string[] playlists, int dropIndex, bool fromSameListBox);
        void doSearchLinksDropOnListBox(byte[] data, int dropIndex, bool fromSameListBox);
    }
}
