/*
 * Returns a normalized title and takes the artist alongside the title.
 */
namespace Wishlist
{
	public interface ITrackNameNormalizer
	{
		string NormalizeTrackTitle(string artist, string title);
	}
}
