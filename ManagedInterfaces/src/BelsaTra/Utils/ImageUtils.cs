using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelsaTra.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// Reads the whole file into a frozen bitmap, so the file is not held open. The file is read
        /// afresh, past WPF's cache of bitmaps by URI, so a picture rewritten at the same path shows.
        /// Returns null for a null, empty, missing or unreadable path.
        /// </summary>
        public static ImageSource GetImageFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;

            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                image.UriSource = new Uri(Path.GetFullPath(path));
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
