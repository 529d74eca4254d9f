namespace Wishlist
{
	/// <summary>
	/// keep this signature in sync with Wish::WishToOperateOn
	/// </summary>
	public enum WishOperation
	{
		AddToCurrentWishlist,
		RemoveFromCurrentWishlist,
	}

	/// <summary>
	/// An item that can be added to or removed from the wishlist.
	/// </summary>
	public interface IWishableItem
	{
		bool isWished();
		void setWished(bool wished);
		BaseWish getWishItem();
	}
}
