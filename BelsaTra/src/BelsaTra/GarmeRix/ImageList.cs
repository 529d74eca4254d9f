using System.Collections.ObjectModel;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// The icons of a WPFStateIcon, one for each state, in the order they are added.
    /// </summary>
    public class ImageList : Collection<ImageSource>
    {
        /// <summary>
        /// Null for an index outside the list.
        /// </summary>
        public ImageSource GetIcon(int index)
        {
            return index >= 0 && index < Count ? this[index] : null;
        }

        public int IconCount()
        {
            return Count;
        }
    }
}
