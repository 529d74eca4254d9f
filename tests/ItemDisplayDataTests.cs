/*
 * Exercises ItemDisplayData through its tags and edit-mode accessors. It covers headlines built
 * from Artist, Title and TrackNumber, and PropertyChanged names recorded in order. It also covers
 * edit-mode writes that depend on the static CurrentMOPObject, per-property modified flags, and
 * IsPlaying mirrored to an attached PlayableItem.
 */
using System.Collections.Generic;
using GlobalPlayer;
using SolneTor;
using Xunit;

namespace Tests
{
    public class ItemDisplayDataTests
    {
        /// <summary>
        /// Logs the property type of each reported edit in call order, so a test can compare the
        /// whole sequence.
        /// </summary>
        class RecordingExecutor : IItemDisplayActionsExecutor
        {
            public List<ItemDisplayPropertiesTypes> Changes = new List<ItemDisplayPropertiesTypes>();

            public void onPropertyValueChanged(ItemDisplayData item, ItemDisplayPropertiesTypes propertyType)
            {
                Changes.Add(propertyType);
            }
        }

        /// <summary>
        /// Lets a test choose the executor and DisplayAsFile; by default there is no executor and
        /// file display is on.
        /// </summary>
        class EditableItem : ItemDisplayData
        {
            public EditableItem(IItemDisplayActionsExecutor executor = null, bool displayAsFile = true)
            {
                ActionsExecutor = executor;
                DisplayAsFile = displayAsFile;
            }
        }

        /// <summary>
        /// Subscribes before the change under test and returns the live list, so later reads see
        /// every name raised since.
        /// </summary>
        static List<string> Record(ItemDisplayData item)
        {
            List<string> names = new List<string>();
            item.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        /// <summary>
        /// Traced from the second row: an empty artist still gives the " - " prefix, then track 3,
        /// a space and the title. Without a track number, artist and title are joined by " - ", or
        /// only the non-empty one is used.
        /// </summary>
        [Theory]
        [InlineData("A", "B", "", "A - B")]
        [InlineData("", "X", "3", " - 3 X")]
        [InlineData("", "X", "", "X")]
        [InlineData("A", null, "", "A")]
        public void HeadLineWithTrackNumberBuildsFromTheTags(string artist, string title, string track, string expected)
        {
            ItemDisplayData item = new ItemDisplayData { Artist = artist, Title = title, TrackNumber = track };

            Assert.Equal(expected, item.HeadLineWithTrackNumber);
        }

        [Fact]
        public void HeadLineWithTrackNumberFallsBackToHeadline()
        {
            // With DisplayAsFile false the track number is left out and the plain headline is
            // returned; an item with only a FileName gives null.
            EditableItem noFile = new EditableItem(displayAsFile: false) { Artist = "A", Title = "B", TrackNumber = "1" };
            ItemDisplayData empty = new ItemDisplayData { FileName = "f.mp3" };

            Assert.Equal("A - B", noFile.HeadLineWithTrackNumber);
            Assert.Null(empty.HeadLineWithTrackNumber);
        }

        [Fact]
        public void ArtistAndTitleRebuildTheDefaultHeadline()
        {
            ItemDisplayData item = new ItemDisplayData();
            List<string> names = Record(item);

            item.Artist = "A";
            Assert.Equal("A - ", item.DefaultHeadline);
            // Setting Artist with no Title yields "A - " and raises six names in this fixed order,
            // starting with Artist itself.
            Assert.Equal(new[] { "Artist", "DefaultHeadline", "Headline", "HeadLineWithTrackNumber", "ShowPlayTime", "ShowGenresIfArtistTileIsMissing" }, names);

            names.Clear();
            item.Title = "B";
            Assert.Equal("A - B", item.Headline);
            Assert.Equal("Title", names[0]);
            Assert.Contains("HeadLineWithTrackNumber", names);

            names.Clear();
            item.Title = "B";
            // Assigning the value already held raises nothing.
            Assert.Empty(names);
        }

        [Fact]
        public void EditModeWritesEditFieldsOnlyForTheCurrentMOPObject()
        {
            RecordingExecutor executor = new RecordingExecutor();
            EditableItem current = new EditableItem(executor) { Artist = "A", Year = 1999 };
            EditableItem other = new EditableItem(executor);
            ItemDisplayData.CurrentMOPObject = current;

            current.Artist_EditMode = "Edited";
            current.Year_EditMode = 2001;
            current.TitleSuffix_EditMode = "live";
            // On a non-current item the Artist edit goes straight to Artist, and the TitleSuffix
            // edit is dropped, leaving an empty string.
            other.Artist_EditMode = "Direct";
            other.TitleSuffix_EditMode = "ignored";

            Assert.Equal("A", current.Artist);
            Assert.Equal("Edited", current.Artist_EditMode);
            Assert.Equal(1999, current.Year);
            Assert.Equal(2001, current.Year_EditMode);
            Assert.Equal("live", current.TitleSuffix_EditMode);
            Assert.Equal("Direct", other.Artist);
            Assert.Equal("", other.TitleSuffix_EditMode);
            // Only the current item reports edits, one per setter in call order, although both
            // items share the executor.
            Assert.Equal(new[] { ItemDisplayPropertiesTypes.Artist, ItemDisplayPropertiesTypes.Year, ItemDisplayPropertiesTypes.TitleSuffix }, executor.Changes);
        }

        [Fact]
        public void SetFileNameEditModeSplitsAtTheLastDot()
        {
            RecordingExecutor executor = new RecordingExecutor();
            EditableItem current = new EditableItem(executor);
            ItemDisplayData.CurrentMOPObject = current;

            // The name is split at the last dot: "a.b.mp3" gives "a.b" and ".mp3", and the getter
            // joins them back.
            current.setFileName_EditMode("a.b.mp3");
            Assert.Equal("a.b", current.FileName_WithoutExtension);
            Assert.Equal(".mp3", current.FileExtension);
            Assert.Equal("a.b.mp3", current.getFileName_EditMode());

            // With no dot, the whole name becomes the base and the extension is empty. FileName
            // itself stays untouched, and each call reports FileName once.
            current.setFileName_EditMode("noext");
            Assert.Equal("noext", current.FileName_WithoutExtension);
            Assert.Equal(string.Empty, current.FileExtension);
            Assert.Null(current.FileName);
            Assert.Equal(new[] { ItemDisplayPropertiesTypes.FileName, ItemDisplayPropertiesTypes.FileName }, executor.Changes);

            ItemDisplayData other = new ItemDisplayData();
            // Off the current item, the full string goes to FileName and no extension is split
            // off.
            other.setFileName_EditMode("x.wav");
            Assert.Equal("x.wav", other.FileName);
            Assert.Equal(string.Empty, other.FileExtension);
        }

        [Fact]
        public void HasModifiedTagsStaysUntilEveryFlagIsCleared()
        {
            ItemDisplayData item = new ItemDisplayData();

            item.setAttributeIsModified(ItemDisplayPropertiesTypes.Artist, true);
            item.setAttributeIsModified(ItemDisplayPropertiesTypes.Lyrics, true);
            // HasModifiedTags stays true while Lyrics is still flagged and turns false only when
            // the last flag is cleared.
            item.setAttributeIsModified(ItemDisplayPropertiesTypes.Artist, false);

            Assert.True(item.HasModifiedTags);
            Assert.False(item.IsArtistModified);
            Assert.True(item.IsLyricsModified);

            item.setAttributeIsModified(ItemDisplayPropertiesTypes.Lyrics, false);
            Assert.False(item.HasModifiedTags);
        }

        [Fact]
        public void IsPlayingIsMirroredToTheAttachedItem()
        {
            ItemDisplayData item = new ItemDisplayData { IsPlaying = true };
            PlayableItem attached = new PlayableItem();

            // Attaching copies the current IsPlaying state, and later changes on the item are
            // passed on.
            item.setAttachedTabPlayingItem(attached);
            Assert.True(attached.IsPlaying);

            item.IsPlaying = false;
            Assert.False(attached.IsPlaying);
        }

        [Fact]
        public void HasLyricsIsFalseWhileAnArtistIsSelected()
        {
            ItemDisplayData item = new ItemDisplayData { Lyrics = "la la" };
            Assert.True(item.HasLyrics);

            List<string> names = Record(item);
            // Selecting an artist hides the lyrics and raises HasLyrics right after
            // IsArtistSelected.
            item.IsArtistSelected = true;

            Assert.False(item.HasLyrics);
            Assert.Equal(new[] { "IsArtistSelected", "HasLyrics" }, names);
        }
    }
}
