/*
 * Checks the typed filter bases through the untyped IItemFilter interface. A lone item of another
 * type fails. Related lists drop items of other types before the typed check. SingleItemFilter
 * passes only when exactly one item of its type is left. SimilarItemsFilter hands one item to
 * PassSingleItem only when all items are equal.
 */
using System.Collections.Generic;
using BelsaTra.GarmeRix.CommandMenuFramework;
using Xunit;

namespace Tests
{
    public class ItemFilterTests
    {
        class RecordingFilter : ItemFilter<string>
        {
            public List<string> Seen;

            protected override bool PassItem(string item) => item.Length > 1;

            protected override bool PassRelatedItems(List<string> items)
            {
                Seen = items;
                return items.Count > 0;
            }
        }

        class NotEmptyFilter : SimilarItemsFilter<string>
        {
            public List<string> Checked = new List<string>();

            protected override bool PassSingleItem(string item)
            {
                Checked.Add(item);
                return item != "";
            }
        }

        [Fact]
        public void ItemsOfAnotherTypeFailOrAreDropped()
        {
            RecordingFilter recording = new RecordingFilter();
            IItemFilter filter = recording;

            // 42 is not a string and fails; "a" is a string but fails the length check.
            Assert.False(filter.PassItem(42));
            Assert.False(filter.PassItem("a"));
            Assert.True(filter.PassItem("ab"));

            // The int and double are dropped, so only "x" and "y" reach the typed check; a list
            // with no strings is left empty and fails.
            Assert.True(filter.PassRelatedItems(new List<object> { 1, "x", 2.0, "y" }));
            Assert.Equal(new[] { "x", "y" }, recording.Seen);
            Assert.False(filter.PassRelatedItems(new List<object> { 1 }));
        }

        [Fact]
        public void SingleItemFilterWantsExactlyOneItem()
        {
            IItemFilter filter = new SingleItemFilter<string>();

            // The int is dropped, leaving exactly one string, which passes; two strings or none
            // fail.
            Assert.True(filter.PassRelatedItems(new List<object> { "a", 3 }));
            Assert.False(filter.PassRelatedItems(new List<object> { "a", "b" }));
            Assert.False(filter.PassRelatedItems(new List<object>()));
        }

        [Fact]
        public void SimilarItemsFilterPassesEqualItemsToPassSingleItem()
        {
            NotEmptyFilter similar = new NotEmptyFilter();
            IItemFilter filter = similar;

            Assert.True(filter.PassRelatedItems(new List<object> { "a", "a", "a" }));
            Assert.False(filter.PassRelatedItems(new List<object> { "", "" }));
            // PassSingleItem ran once per list of equal items, not once per item.
            Assert.Equal(new[] { "a", "" }, similar.Checked);

            Assert.False(filter.PassRelatedItems(new List<object> { "a", "b" }));
            Assert.False(filter.PassRelatedItems(new List<object>()));
            // Unequal and empty lists fail without calling PassSingleItem, so the count stays at
            // two.
            Assert.Equal(2, similar.Checked.Count);
        }
    }
}
