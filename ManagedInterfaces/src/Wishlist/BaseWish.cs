namespace Wishlist
{
	/// <summary>
	/// Base of the wish objects that a wishable item hands out.
	/// </summary>
	public class BaseWish
	{
	}
}
