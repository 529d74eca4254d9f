/*
 * Filters a command uses to decide whether it applies to data. The untyped IItemFilter calls are
 * narrowed to T: an item that is not a T fails PassItem, and such items are dropped before
 * PassRelatedItems. The base class passes every T; SingleItemFilter needs exactly one convertible
 * related item; SimilarItemsFilter needs all convertible related items to be equal under its own
 * comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    public class ItemFilter<T> : IItemFilter
    {
        protected virtual bool CanConvert(object item) => item is T;

        protected virtual T GetItem(object item) => (T)item;

        bool IItemFilter.PassItem(object item) => CanConvert(item) && PassItem(GetItem(item));

        /// <summary>
        /// For example, the related items [a, "x", b], with a and b of type T, reach
        /// PassRelatedItems as [a, b]. An empty result still passes in the base class.
        /// </summary>
        bool IItemFilter.PassRelatedItems(List<object> items) => PassRelatedItems(items.Where(i => CanConvert(i)).Select(i => GetItem(i)).ToList());

        protected virtual bool PassItem(T item) => true;
        
        protected virtual bool PassRelatedItems(List<T> items) => true;
    }

    public class SingleItemFilter<T> : ItemFilter<T>
    {
        protected sealed override bool PassRelatedItems(List<T> items) => items.Count == 1;
    }

    public class SimilarItemsFilter<T> : ItemFilter<T>, IEqualityComparer<T>
    {
        public virtual bool Equals(T x, T y) => object.Equals(x, y);
        
        public virtual int GetHashCode(T obj) => obj?.GetHashCode() ?? 0;

        protected sealed override bool PassRelatedItems(List<T> relatedItems)
        {
            // Take(2) stops once a second distinct value appears. [a, a, a] gives [a] and goes on
            // to PassSingleItem; [a, b, a] fails, and so does an empty list.
            var distinctItems = relatedItems.Distinct(this).Take(2).ToList();
            return distinctItems.Count == 1 ? PassSingleItem(distinctItems[0]) : false;
        }

        protected virtual bool PassSingleItem(T item) => true;
    }

    /// <summary>
    /// Decides from the related items whether a command applies to them.
    /// </summary>
    public interface IItemFilter
    {
        bool PassItem(object item);
        bool PassRelatedItems(List<object> items);
    }
}
