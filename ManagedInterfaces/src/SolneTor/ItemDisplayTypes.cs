namespace SolneTor
{
    /// <summary>
    /// The tag properties of an ItemDisplayData that can be edited and flagged as modified.
    /// </summary>
    public enum ItemDisplayPropertiesTypes
    {
        Artist,
        Title,
        PureTitle,
        TitleSuffix,
        Album,
        TrackNumber,
        Year,
        Genre,
        FileName,
        Lyrics,
        PrimaryPicture,
        AlbumArtist
    }

    /// <summary>
    /// Receives the edit-mode changes of the current MOP object.
    /// </summary>
    public interface IItemDisplayActionsExecutor
    {
        void onPropertyValueChanged(ItemDisplayData item, ItemDisplayPropertiesTypes propertyType);
    }

    public enum SourceType
    {
    }

    public class CachedImageBase
    {
    }

    public class RippedFileData
    {
    }

    public class TormeraItemData
    {
    }
}
