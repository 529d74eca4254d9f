/*
 * Holds the displayable tags and pictures of one playable item, plus an edit layer for changing
 * tags. Ordinary properties store their value through SetAndNotify or Notify. Their setters also
 * re-notify derived getters such as HeadLineWithTrackNumber, HasLyrics and
 * ShowGenresIfArtistTileIsMissing. One static instance is chosen through CurrentMOPObject: for
 * that instance only, the *_EditMode accessors read and write separate _MOP_Edit buffers and
 * report each change to ActionsExecutor, while every other instance passes them through to the
 * ordinary properties. setAttributeIsModified keeps a set of modified attributes, mirrored into
 * one flag per attribute and into HasModifiedTags, and playing state is copied onto an optional
 * attached item.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Collections.Generic;
using BelsaTra.Utils;
using GlobalPlayer;


namespace SolneTor
{
    /// <summary>
    /// File type independent base class from which every class containing file meta data searchable 
    /// as used in the Media Organizer Partner Framework Dialog should be derived 
    /// </summary>
    public class ItemDisplayData : GlobalPlayer.PlayableItem
    {
        /// <summary>
        /// Exposed read-only through IsValidSelection and starts true; only this class and derived
        /// classes can change it.
        /// </summary>
        protected bool isValidSelection = true;

        /// <summary>
        /// Backing field of IsFavored; writing the field directly bypasses the SetAndNotify call in
        /// that property's setter.
        /// </summary>
        private bool isFavored;                               //used e.g. by Favorite Button

        // *** Begin Of Data ***

        protected GlobalPlayer.PlayableItem attachedPlayingItem; // attached GlobalPlayer.PlayableItem item

        // <Editing Attributes>
        /// <summary>
        /// bool defining whether the composite asset is editable
        /// </summary>
        protected bool isEditable;

        /// <summary>
        /// bool defining whether more editable properties are displayed in an additional edit dialog
        /// button for calling the edit dialog is visible only if this property is true
        /// </summary>
        protected bool isEditInDialogEnabled;

        /// <summary>
        /// Backing field of IsYellowArrowVisible; like the other protected backing fields,
        /// assigning it directly skips SetAndNotify and so sends no change notification.
        /// </summary>
        protected bool isYellowArrowVisible;

        /// <summary>
        /// Backing field of IsGreenArrowVisible, with the same rule as the yellow arrow field.
        /// </summary>
        protected bool isGreenArrowVisible;

        /// <summary>
        /// Icon index used to render the station type icon (quality icon in radio tab)
        /// </summary>
        protected int iconIndexStationType;

        /// <summary>
        /// bool defining whether item is in state reviewed or marked 
        /// </summary>
        protected bool isReviewed;
        // </Editing Attributes>

        protected bool isSpecialPicture;

        /// <summary>
        /// Indicates whether this item is a radio station or a podcast
        /// </summary>
        public bool IsRadioStationOrPodcast { get; protected set; }

        /// <summary>
        /// Property indicating, whether this item is a favored item or not
        /// </summary>
        public bool IsFavored
        {
            // The getter just returns the field; the flag changes only through this setter or
            // inside the class.
            get { return isFavored; }
            // SetAndNotify receives the field by reference together with the property name to
            // report, the pattern used by most properties below.
            set { SetAndNotify(ref isFavored, value, "IsFavored"); }
        }

        /// <summary>
        /// Set true in the constructor; the Artist and Title setters also re-notify this name when
        /// they change.
        /// </summary>
        public virtual bool ShowPlayTime { get; set; }

        /// <summary>
        /// defines, whether item is to be displayed in item display mode "File"
        /// asset is sub type of Asset abstract class, which always is displayed as file item
        /// </summary>
        public virtual bool DisplayAsFile { get; protected set; }    // assure there is a way to always display an item as file (overrule station and other properties like show headline

        /// <summary>
        /// Read-only view of isValidSelection; there is no public setter.
        /// </summary>
        public bool IsValidSelection
        {
            get { return isValidSelection; }
        }

        /// <summary>
        /// Path and image are stored separately: setting PrimaryPicturePath loads the image, but
        /// onPrimaryPictureDownloaded replaces only the image, so the two can disagree.
        /// </summary>
        protected string primaryPicturePath;
        protected ImageSource primaryPicture;
        protected string secondPicturePath;
        protected ImageSource secondPicture;
        /// <summary>
        /// The Has*Picture flags are set on their own; nothing in this class derives them from
        /// whether a path or image exists.
        /// </summary>
        protected bool hasSecondPicture;
        protected string thirdPicturePath;
        protected ImageSource thirdPicture;
        protected bool hasThirdPicture;
        protected string artist;

        /// <summary>
        /// Exposed through GenreList; ShowGenresIfArtistTileIsMissing reads the artist and title
        /// fields, not this one.
        /// </summary>
        protected string genreList; //list of genres - used if specified artist AND title are blank 
		                            //(typically for Shoutcast stations that only send the genre list)

        protected string title;
        protected string album;
        protected int year;
        protected string genre;
        /// <summary>
        /// Exposed through Bitrate, which returns and stores the value with no conversion.
        /// </summary>
        protected int bitrate_bps;
        protected string sourceURL;
        protected SourceType itemSourceType;
        protected string lyrics;
        protected string fileName;
        protected bool isFileNameEditable;
        protected string countryCode;
        /// <summary>
        /// Station logo and flag images are assigned from outside; this class only stores them and
        /// notifies their properties.
        /// </summary>
        private CachedImageBase bitmapLogo;
        private CachedImageBase stationCountryFlag;
        protected string mediaType;
        protected bool isNonMusicVideo;
        protected bool isMultiSelection;
        protected bool isArtistSelected;
        protected bool canChangeCover;
        protected string videoResolution;
        /// <summary>
        /// Podcast fields are private and change only through their properties, each of which
        /// notifies under its own name.
        /// </summary>
        private ePodcastType podcastType;
        private string podcastEpisodePublishDate;
        private string podcastFirstEpisode;

        /// <summary>
        /// Start as empty strings rather than null, so before anything is assigned TrackNumber
        /// counts as absent in HeadLineWithTrackNumber.
        /// </summary>
        protected string trackNumber = string.Empty;
        protected string playTime = string.Empty;

        /// <summary>
        /// Edit buffers used only while this instance is CurrentMOPObject; the *_EditMode accessors
        /// read and write these instead of the displayed values, which those accessors then leave
        /// untouched.
        /// </summary>
        protected string artist_MOP_Edit;
        protected string albumArtist_MOP_Edit;
        /// <summary>
        /// Initialized to an empty string, unlike artist and title, which start null.
        /// </summary>
        protected string albumArtist = "";
        protected string pureTitle_MOP_Edit;
        protected string titleSuffix_MOP_Edit;
        protected string album_MOP_Edit;
        protected string genre_MOP_Edit;
        protected string lyrics_MOP_Edit;
        protected int year_MOP_Edit;
        protected string trackNumber_MOP_Edit;
        /// <summary>
        /// Per-attribute modified flags, kept in step with the modifiedTags set by
        /// setAttributeIsModified.
        /// </summary>
        private bool hasModifiedTags;
        private bool isArtistModified;
        private bool isTitleModified;
        private bool isPureTitleModified;
        private bool isTitleSuffixModified;
        private bool isAlbumModified;
        private bool isTrackNumberModified;
        private bool isYearModified;
        private bool isGenreModified;
        private bool isFileNameModified;
        private bool isLyricsModified;
        private bool isPrimaryPictureModified;
        private bool isAlbumArtistModified;
        /// <summary>
        /// Split file name used in edit mode: setFileName_EditMode fills both parts and
        /// getFileName_EditMode joins them again.
        /// </summary>
        private string fileName_WithoutExtension = string.Empty;
        private string fileExtension = string.Empty;

        // *** End of Data ***

        // =========
        // = Tormera: common UI item display class that is used to display both radio stations and non-radio items in non-radio tabs
        public ItemDisplayData() : base()
        {
            // With no executor, onPropertyValueChanged does nothing; the setter is protected, so
            // only this class or a derived class can attach one.
            ActionsExecutor = null;
            // Items start in file display mode, so HeadLineWithTrackNumber builds its text from
            // artist and title unless a derived class turns this off.
            DisplayAsFile = true;

            OLDSTYLE_StationCountryFlag = true;
            ShowPlayTime = true;
            IsRadioStationOrPodcast = false;
            IsBroadcastItem = false;
        }

        /// <summary>
        /// Method used to reference the global playable items member "IsPlaying" to reflect the changes between the corresponding playable item
        /// </summary>
        /// <returns>PlayableItem: attached playing item</returns>
        public GlobalPlayer.PlayableItem AttachedTabPlayingItem
        {
            // Returns null until setAttachedTabPlayingItem has been called.
            get { return attachedPlayingItem; }
        }

        /// <summary>
        /// Copies the current playing state onto the new item at once, so it matches before the
        /// next onPlayingStateChanged; a null item throws on the IsPlaying assignment.
        /// </summary>
        public void setAttachedTabPlayingItem(GlobalPlayer.PlayableItem item)
        {
            attachedPlayingItem = item;
            item.IsPlaying = IsPlaying;
        }

        /// <summary>
        /// Returns this instance unless a derived class overrides it.
        /// </summary>
        public virtual GlobalPlayer.PlayableItem getPlayableItem()
        {
            return this;
        }

        /// <summary>
        /// Runs the base handling first, then mirrors isPlaying onto the attached item if one is
        /// set, so both items report the same IsPlaying.
        /// </summary>
        protected override void onPlayingStateChanged()
        {
            base.onPlayingStateChanged();
            if (attachedPlayingItem != null)
                attachedPlayingItem.IsPlaying = isPlaying;
        }

        /// <summary>
        /// is true, if this display data is related to a broadcast item, 
        /// this property gets used to search only in locally recorded broadcasts 
        /// if the activated search level is searching only on the local or non-system level
        /// </summary>
        public virtual bool IsBroadcastItem { get; protected set; }

        public virtual bool IsEditable
        {
            get { return isEditable; }
            set { SetAndNotify(ref isEditable, value, "IsEditable"); }
        }

        public virtual bool IsEditInDialogEnabled
        {
            get { return isEditInDialogEnabled; }
            set { SetAndNotify(ref isEditInDialogEnabled, value, "IsEditInDialogEnabled"); }
        }

        //EditMode===================
        protected virtual void onPropertyValueChanged(ItemDisplayPropertiesTypes propertyType)
        {
            // Forwards each edit-buffer change with this instance and the changed property type;
            // with no executor the change is only stored in the buffer.
            if (ActionsExecutor != null)
                ActionsExecutor.onPropertyValueChanged(this, propertyType);
        }

        public virtual bool IsYellowArrowVisible
        {
            get { return isYellowArrowVisible; }
            set { SetAndNotify(ref isYellowArrowVisible, value, "IsYellowArrowVisible"); }
        }

        public virtual bool IsGreenArrowVisible
        {
            get { return isGreenArrowVisible; }
            set { SetAndNotify(ref isGreenArrowVisible, value, "IsGreenArrowVisible"); }
        }

        /// <summary>
        /// Icon index used to render the station type icon (quality icon in radio tab)
        /// </summary>
        public int IconIndexStationType
        {
            get { return iconIndexStationType; }
            set { SetAndNotify(ref iconIndexStationType, value, "IconIndexStationType"); }
        }

        public virtual bool IsReviewed
        {
            get { return isReviewed; }
            set { SetAndNotify(ref isReviewed, value, "IsReviewed"); }
        }

        public virtual bool IsSpecialPicture
        {
            get { return isSpecialPicture; }
            set { SetAndNotify(ref isSpecialPicture, value, "IsSpecialPicture"); }
        }

        public virtual string PrimaryPicturePath
        {
            get { return primaryPicturePath; }
            set
            {
                // The path itself raises no notification; only the loaded image is notified,
                // through PrimaryPicture.
                primaryPicturePath = value;
                // Replaces the image with whatever ImageUtils.GetImageFromFile returns for the new
                // path, going through the property so bindings are told.
                PrimaryPicture = BelsaTra.Utils.ImageUtils.GetImageFromFile(primaryPicturePath);
            }
        }

        /// <summary>
        /// Assigning the image directly keeps primaryPicturePath as it was.
        /// </summary>
        public virtual ImageSource PrimaryPicture
        {
            get { return primaryPicture; }
            set { SetAndNotify(ref primaryPicture, value, "PrimaryPicture"); }
        }

        /// <summary>
        /// Sets the image without touching primaryPicturePath, so PrimaryPicturePath may still hold
        /// an older or null path afterwards.
        /// </summary>
        public void onPrimaryPictureDownloaded(BitmapImage image)
         {
            PrimaryPicture = image;
        }

        public virtual string SecondPicturePath
        {
            get { return secondPicturePath; }
            set
            {
                secondPicturePath = value;
                // Same pattern as PrimaryPicturePath: the path is stored without notification and
                // the loaded image is notified.
                SecondPicture = BelsaTra.Utils.ImageUtils.GetImageFromFile(secondPicturePath);
            }
        }

        public virtual ImageSource SecondPicture
        {
            get { return secondPicture; }
            set { SetAndNotify(ref secondPicture, value, "SecondPicture"); }
        }

        public virtual bool HasSecondPicture
        {
            get { return hasSecondPicture; }
            set { SetAndNotify(ref hasSecondPicture, value, "HasSecondPicture"); }
        }


        public virtual string ThirdPicturePath
        {
            get { return thirdPicturePath; }
            set
            {
                thirdPicturePath = value;
                // Same pattern again for the third picture; HasThirdPicture is not updated here.
                ThirdPicture = BelsaTra.Utils.ImageUtils.GetImageFromFile(thirdPicturePath);
            }
        }

        public virtual ImageSource ThirdPicture
        {
            get { return thirdPicture; }
            set { SetAndNotify(ref thirdPicture, value, "ThirdPicture"); }
        }

        public virtual bool HasThirdPicture
        {
            get { return hasThirdPicture; }
            set { SetAndNotify(ref hasThirdPicture, value, "HasThirdPicture"); }
        }

        public virtual string Artist
        {
            get { return artist; }
            set
            {
                // Only a real change rebuilds DefaultHeadline and re-notifies; assigning the same
                // value does nothing.
                if (artist != value)
                {
                    artist = value;
                    Notify("Artist");
                    // Built from the properties, and C# concatenation treats null as empty: Artist
                    // "A" with Title null gives "A - ".
                    DefaultHeadline = Artist + " - " + Title;

                    // HeadLineWithTrackNumber and ShowGenresIfArtistTileIsMissing read artist and
                    // title, so their bindings are told to re-read; ShowPlayTime is re-notified as
                    // well.
                    Notify("HeadLineWithTrackNumber");
                    Notify("ShowPlayTime");
                    Notify("ShowGenresIfArtistTileIsMissing");
                }
            }
        }

        public string GenreList
        {
            get { return genreList; }
            set
            {
                // Notifies only on a real change; equal strings are ignored.
                if (value != genreList)
                {
                    genreList = value;
                    Notify("GenreList");
                }
            }
        }


        public virtual string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    Notify("Title");
                    // Same rebuild as in Artist; with Artist null and Title "T" the default
                    // headline becomes " - T".
                    DefaultHeadline = Artist + " - " + Title;

                    Notify("HeadLineWithTrackNumber");
                    Notify("ShowPlayTime");
                    Notify("ShowGenresIfArtistTileIsMissing");
                }
            }
        }

        public virtual string TrackNumber
        {
            get { return trackNumber; }
            set
            {
                // Passes HeadLineWithTrackNumber as a second name, because that getter switches
                // format when a track number is present.
                SetAndNotify(ref trackNumber, value, "TrackNumber", "HeadLineWithTrackNumber");
            }

        }

        public virtual string Album
        {
            get { return album; }
            set { SetAndNotify(ref album, value, "Album"); }
        }

        public virtual int Year
        {
            get { return year; }
            set { SetAndNotify(ref year, value, "Year"); }
        }

        public virtual string Genre
        {
            get { return genre; }
            set { SetAndNotify(ref genre, value, "Genre"); }
        }

        public virtual int Bitrate
        {
            get { return bitrate_bps; }
            set { SetAndNotify(ref bitrate_bps, value, "Bitrate"); }
        }

        public virtual string SourceURL
        {
            get { return sourceURL; }
            set { SetAndNotify(ref sourceURL, value, "SourceURL"); }
        }

        public virtual SourceType ItemSourceType
        {
            get { return itemSourceType; }
            set { SetAndNotify(ref itemSourceType, value, "ItemSourceType"); }
        }

        public virtual string Lyrics
        {
            get { return lyrics; }
            // Also notifies HasLyrics, whose value is derived from this field.
            set { SetAndNotify(ref lyrics, value, "Lyrics", "HasLyrics"); }
        }

        public virtual string FileName
        {
            get { return fileName; }
            // Passes HeadLineWithTrackNumber as a second name to notify along with FileName.
            set { SetAndNotify(ref fileName, value, "FileName", "HeadLineWithTrackNumber"); }
        }

        public virtual bool IsFileNameEditable
        {
            get { return isFileNameEditable; }
            set { SetAndNotify(ref isFileNameEditable, value, "IsFileNameEditable"); }
        }

        public virtual string PlayTime
        {
            get { return playTime; }
            set { SetAndNotify(ref playTime, value, "PlayTime"); }
        }

        public virtual string CountryCode
        {
            get { return countryCode; }
            set { SetAndNotify(ref countryCode, value, "CountryCode"); }
        }

        /// <summary>
        /// Logo of a station as Bitmap
        /// </summary>
        public CachedImageBase BitmapLogo
        {
            get { return bitmapLogo; }
            set { SetAndNotify(ref bitmapLogo, value, "BitmapLogo"); }
        }

        public bool OLDSTYLE_StationCountryFlag { get; set; }

        /// <summary>
        /// Image of flag from station's country
        /// </summary>
        public CachedImageBase StationCountryFlag
        {
            get { return stationCountryFlag; }
            set { SetAndNotify(ref stationCountryFlag, value, "StationCountryFlag"); }
        }

        public virtual bool HasLyrics
        {
            get
            {
                // An artist selection hides lyrics whatever they contain; otherwise lyrics count
                // only when they are neither null nor empty.
                if (IsArtistSelected)
                    return false;
                else
                {
                    if (!string.IsNullOrEmpty(lyrics))
                        return true;
                    else
                        return false;
                }
            }
        }

        public virtual string HeadLineWithTrackNumber
        {
            get
            {
                // Outside file display mode, or when artist and title are both empty, the base
                // Headline is returned unchanged.
                if (DisplayAsFile)
                {
                    if (!string.IsNullOrEmpty(Artist) || !string.IsNullOrEmpty(Title))
                    {
                        string sArtist = Artist;
                        string sTitle = Title;
                        string sHeadline = "";

                        // Null parts become empty strings so the branches below can compare
                        // against "".
                        if (String.IsNullOrEmpty(sArtist)) sArtist = "";
                        if (String.IsNullOrEmpty(sTitle)) sTitle = "";

                        // A track number takes precedence: Artist "A", TrackNumber "3", Title "T"
                        // gives "A - 3 T"; with an empty artist the text still starts with " - ".
                        if (!string.IsNullOrEmpty(TrackNumber))
                        {
                            sHeadline += sArtist + " - " + TrackNumber + " " + sTitle;
                        }
                        else if (sArtist == "")
                        {
                            // Without a track number a missing part drops the separator: an empty
                            // artist with Title "T" gives "T".
                            sHeadline = sTitle;
                        }
                        else if (sTitle == "")
                        {
                            sHeadline = sArtist;
                        }
                        else
                        {
                            // Both parts are present here, giving for example "A - T".
                            sHeadline = Artist + " - " + Title;
                        }

                        return sHeadline;
                    }
                }
                return Headline;
            }
        }

        public virtual string MediaType
        {
            get { return mediaType; }
            set { SetAndNotify(ref mediaType, value, "MediaType"); }
        }

        public virtual bool IsNonMusicVideo
        {
            get { return isNonMusicVideo; }
            set { SetAndNotify(ref isNonMusicVideo, value, "IsNonMusicVideo"); }
        }

        public virtual bool IsMultiSelection
        {
            get { return isMultiSelection; }
            set { SetAndNotify(ref isMultiSelection, value, "IsMultiSelection"); }
        }

        /// <summary>
        /// Variable préviously named IsAlbumSelected.
        /// </summary>
        public virtual bool IsArtistSelected
        {
            get { return isArtistSelected; }
            // Also notifies HasLyrics, whose getter returns false while an artist is selected.
            set { SetAndNotify(ref isArtistSelected, value, "IsArtistSelected", "HasLyrics"); }
        }

        public virtual bool CanChangeCover
        {
            get { return canChangeCover; }
            set { SetAndNotify(ref canChangeCover, value, "CanChangeCover"); }
        }

        // *** Editing Actions ***
        public static IItemDisplayActionsExecutor MOP_ItemDisplayActionsExecutor { get; set; }

        /// <summary>
        /// Per-instance executor that receives edit-buffer changes through onPropertyValueChanged;
        /// it starts null in the constructor.
        /// </summary>
        public IItemDisplayActionsExecutor ActionsExecutor { get; protected set; }

        /// <summary>
        /// Method to decide whether the most popular genres have to be displayed in the Tile
        /// </summary>
        public bool ShowGenresIfArtistTileIsMissing
        {
            get
            {
                // True when either artist or title is null or empty; it reads the fields directly,
                // so overrides of Artist and Title are not consulted.
                if (string.IsNullOrEmpty(this.artist) || string.IsNullOrEmpty(this.title))
                    return true;
                else 
                    return false; 
            }
        }

        public string AlbumArtist
        {
            get { return albumArtist; }
            set { SetAndNotify(ref albumArtist, value, "AlbumArtist"); }
        }

        public virtual string VideoResolution
        {
            get { return videoResolution; }
            set { SetAndNotify(ref videoResolution, value, "VideoResolution"); }
        }
        public virtual ePodcastType PodcastType
        {
            get { return podcastType; }
            set { SetAndNotify(ref podcastType, value, "PodcastType"); }
        }

        public string PodcastEpisodePublishDate
        {
            get { return podcastEpisodePublishDate; }
            set { SetAndNotify(ref podcastEpisodePublishDate, value, "PodcastEpisodePublishDate"); }
        }

        public string PodcastFirstEpisode
        {
            get { return podcastFirstEpisode; }
            set { SetAndNotify(ref podcastFirstEpisode, value, "PodcastFirstEpisode"); }
        }


        /// <summary>
        /// Reference comparison with the static currentMOPObject: true only for the one instance
        /// currently chosen for editing.
        /// </summary>
        private bool useNonStandardEditData()
        {
            return (this == currentMOPObject);
        }

        public virtual string Artist_EditMode
        {
            get
            {
                // For the current object the getter returns the buffer, which is still null if
                // nothing was written; any other instance shows the plain Artist value.
                if (useNonStandardEditData())
                    return artist_MOP_Edit;
                else
                    return Artist;
            }

            set
            {
                // For the current object, edits go to the buffer and are reported to the executor;
                // for any other instance the normal Artist setter runs, with its headline updates.
                if (useNonStandardEditData())
                {
                    artist_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.Artist);
                }
                else
                    Artist = value;

                // Raised after either branch, even when the value did not change.
                Notify("Artist_EditMode");
            }
        }
        public virtual string AlbumArtist_EditMode
        {
            get
            {
                if (useNonStandardEditData())
                    return albumArtist_MOP_Edit;
                else
                    return AlbumArtist;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    albumArtist_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.AlbumArtist);
                }
                else
                    AlbumArtist = value;

                Notify("AlbumArtist_EditMode");
            }
        }
        public virtual string PureTitle_EditMode
        {
            get
            {
                // The non-edit side maps to Title, so for ordinary instances PureTitle_EditMode
                // and Title read and write the same value.
                if (useNonStandardEditData())
                    return pureTitle_MOP_Edit;
                else
                    return Title;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    pureTitle_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.PureTitle);
                }
                else
                    Title = value;

                Notify("PureTitle_EditMode");
            }
        }

        public virtual string TitleSuffix_EditMode
        {
            get
            {
                // Instances other than the current object have no title suffix and always yield an
                // empty string.
                return useNonStandardEditData() ? titleSuffix_MOP_Edit : "";
            }

            set
            {
                // For any instance but the current object the value is dropped, though the
                // notification below still fires.
                if (useNonStandardEditData())
                {
                    titleSuffix_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.TitleSuffix);
                }

                Notify("TitleSuffix_EditMode");
            }
        }

        public virtual string Album_EditMode
        {
            get
            {
                if (useNonStandardEditData())
                    return album_MOP_Edit;
                else
                    return Album;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    album_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.Album);
                }
                else
                    Album = value;

                Notify("Album_EditMode");
            }
        }

        public virtual string Genre_EditMode
        {
            get
            {
                if (useNonStandardEditData())
                    return genre_MOP_Edit;
                else
                    return Genre;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    genre_MOP_Edit = value;

                    onPropertyValueChanged(ItemDisplayPropertiesTypes.Genre);
                }
                else
                    Genre = value;

                Notify("Genre_EditMode");
            }
        }

        /// <summary>
        /// For the current object the name is rebuilt from the two edit parts, so "song" and ".mp3"
        /// give "song.mp3"; otherwise FileName is returned.
        /// </summary>
        public string getFileName_EditMode()
        {
            if (useNonStandardEditData())
                return FileName_WithoutExtension + FileExtension;
            else
                return FileName;
        }

        public void setFileName_EditMode(string value)
        {
            if (useNonStandardEditData())
            {
                // Splits at the last dot: "song.live.mp3" gives iDot 9, stem "song.live" and
                // extension ".mp3", while ".mp3" alone gives an empty stem; a null value throws
                // here.
                int iDot = value.LastIndexOf('.');
                if (iDot >= 0)
                {
                    // The stem is assigned before the extension, so the executor call made by the
                    // stem setter runs while FileExtension still holds its previous value.
                    FileName_WithoutExtension = value.Substring(0, iDot);
                    FileExtension = value.Substring(iDot, value.Length - iDot);
                }
                else
                {
                    // With no dot the whole value is the stem and the extension is cleared.
                    FileName_WithoutExtension = value;
                    FileExtension = string.Empty;
                }
            }
            else
                FileName = value;
        }

        public string FileName_WithoutExtension
        {
            get { return fileName_WithoutExtension; }
            set
            {
                // A changed stem is reported to the executor as a FileName change; FileExtension's
                // setter reports nothing to the executor, so a change to the extension alone
                // reaches only bindings.
                if (fileName_WithoutExtension != value)
                {
                    fileName_WithoutExtension = value;
                    Notify("FileName_WithoutExtension");
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.FileName);
                }
            }
        }

        public string FileExtension
        {
            get { return fileExtension; }
            set { SetAndNotify(ref fileExtension, value, "FileExtension"); }
        }

        public virtual string Lyrics_EditMode
        {
            get
            {
                if (useNonStandardEditData())
                    return lyrics_MOP_Edit;
                else
                    return Lyrics;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    lyrics_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.Lyrics);
                }
                else
                    Lyrics = value;

                Notify("Lyrics_EditMode");
            }
        }

        public virtual int Year_EditMode
        {
            get
            {
                // The int buffer starts at 0, so before any write the current object shows year 0.
                if (useNonStandardEditData())
                    return year_MOP_Edit;
                else
                    return Year;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    year_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.Year);
                }
                else
                    Year = value;

                Notify("Year_EditMode");
            }
        }

        public virtual string TrackNumber_EditMode
        {
            get
            {
                if (useNonStandardEditData())
                    return trackNumber_MOP_Edit;
                else
                    return TrackNumber;
            }

            set
            {
                if (useNonStandardEditData())
                {
                    trackNumber_MOP_Edit = value;
                    onPropertyValueChanged(ItemDisplayPropertiesTypes.TrackNumber);
                }
                else
                    TrackNumber = value;

                Notify("TrackNumber_EditMode");
            }
        }

        /// <summary>
        /// The setter is protected; in this class it is written only by setAttributeIsModified.
        /// </summary>
        public bool HasModifiedTags
        {
            get { return hasModifiedTags; }
            protected set { SetAndNotify(ref hasModifiedTags, value, "HasModifiedTags"); }
        }

        public bool IsArtistModified
        {
            get { return isArtistModified; }
            protected set { SetAndNotify(ref isArtistModified, value, "IsArtistModified"); }
        }

        public bool IsTitleModified
        {
            get { return isTitleModified; }
            protected set { SetAndNotify(ref isTitleModified, value, "IsTitleModified"); }
        }

        public bool IsPureTitleModified
        {
            get { return isPureTitleModified; }
            protected set { SetAndNotify(ref isPureTitleModified, value, "IsPureTitleModified"); }
        }

        public bool IsTitleSuffixModified
        {
            get { return isTitleSuffixModified; }
            protected set { SetAndNotify(ref isTitleSuffixModified, value, "IsTitleSuffixModified"); }
        }

        public bool IsAlbumModified
        {
            get { return isAlbumModified; }
            protected set { SetAndNotify(ref isAlbumModified, value, "IsAlbumModified"); }
        }

        public bool IsTrackNumberModified
        {
            get { return isTrackNumberModified; }
            protected set { SetAndNotify(ref isTrackNumberModified, value, "IsTrackNumberModified"); }
        }

        public bool IsYearModified
        {
            get { return isYearModified; }
            protected set { SetAndNotify(ref isYearModified, value, "IsYearModified"); }
        }

        public bool IsGenreModified
        {
            get { return isGenreModified; }
            protected set { SetAndNotify(ref isGenreModified, value, "IsGenreModified"); }
        }

        public bool IsFileNameModified
        {
            get { return isFileNameModified; }
            protected set { SetAndNotify(ref isFileNameModified, value, "IsFileNameModified"); }
        }

        public bool IsLyricsModified
        {
            get { return isLyricsModified; }
            protected set { SetAndNotify(ref isLyricsModified, value, "IsLyricsModified"); }
        }

        public bool IsPrimaryPictureModified
        {
            get { return isPrimaryPictureModified; }
            protected set { SetAndNotify(ref isPrimaryPictureModified, value, "IsPrimaryPictureModified"); }
        }

        public bool IsAlbumArtistModified
        {
            get { return isAlbumArtistModified; }
            protected set { SetAndNotify(ref isAlbumArtistModified, value, "IsAlbumArtistModified"); }
        }

        /// <summary>
        /// HashSet containing all modified attributes
        /// </summary>
        private HashSet<ItemDisplayPropertiesTypes> modifiedTags = new HashSet<ItemDisplayPropertiesTypes>();

        /// <summary>
        /// Keeps the modifiedTags set, the matching per-attribute flag and HasModifiedTags in step;
        /// passing false clears a mark.
        /// </summary>
        public void setAttributeIsModified(ItemDisplayPropertiesTypes attrib, bool isModified)
        {
            // A HashSet ignores a second Add of the same attribute and a Remove of an absent one,
            // so repeating a call has no further effect.
            if (isModified)
                modifiedTags.Add(attrib);
            else
                modifiedTags.Remove(attrib);

            // Attributes without a case here still count toward HasModifiedTags through the set,
            // but get no flag of their own.
            switch (attrib)
            {
                case ItemDisplayPropertiesTypes.Artist:
                    IsArtistModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.Title:
                    IsTitleModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.PureTitle:
                    IsPureTitleModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.TitleSuffix:
                    IsTitleSuffixModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.Album:
                    IsAlbumModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.TrackNumber:
                    IsTrackNumberModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.Year:
                    IsYearModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.Genre:
                    IsGenreModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.FileName:
                    IsFileNameModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.Lyrics:
                    IsLyricsModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.PrimaryPicture:
                    IsPrimaryPictureModified = isModified;
                    break;
                case ItemDisplayPropertiesTypes.AlbumArtist:
                    IsAlbumArtistModified = isModified;
                    break;
            }

            // Recomputed from the set: marking Artist and Year gives a count of 2; unmarking
            // Artist leaves 1, so HasModifiedTags stays true.
            HasModifiedTags = modifiedTags.Count > 0;
        }

        /// <summary>
        /// Starts as a fresh instance of its own, so until another item is assigned, every item
        /// that is not this one uses its plain properties in the *_EditMode accessors.
        /// </summary>
        private static ItemDisplayData currentMOPObject = new ItemDisplayData();
        public static ItemDisplayData CurrentMOPObject
        {
            get { return currentMOPObject; }
            // Null is ignored, so the current object can be replaced but never cleared.
            set { if (value != null) currentMOPObject = value; }
        }

        /// <summary>
        /// Same reference test as useNonStandardEditData, exposed publicly.
        /// </summary>
        public bool isTheCurrentMOPObject()
        {
            return this == currentMOPObject;
        }

        /// <summary>
        /// Podcast state of an item, stored in podcastType and exposed through PodcastType.
        /// </summary>
        public enum ePodcastType
        {
            notFromPodcast,	//	track nothing about a podcast
            isPodcast,
            isEpisodeNotDownloaded,
            isEpisodeDownloaded	//	track has been downloaded
        }
    }
}
