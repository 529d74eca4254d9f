/*
 * Shows an Image in greyscale while it is disabled and in colour again when enabled, by swapping
 * its Source in the IsEnabled change callback registered in the static constructor. Disabling
 * wraps a bitmap source in a Gray32Float conversion and masks it with the original bitmap, and
 * enabling unwraps that conversion.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelsaTra.GarmeRix
{
  public class AutoGreyableImage : Image
  {
    public AutoGreyableImage()
    {

    }

    static AutoGreyableImage()
    {
      IsEnabledProperty.OverrideMetadata(typeof(AutoGreyableImage), new FrameworkPropertyMetadata(true, OnAutoGreyScaleImageIsEnabledPropertyChanged));
      SourceProperty.OverrideMetadata(typeof(AutoGreyableImage), new FrameworkPropertyMetadata(SourcePropertyChanged));
    }

    private static void SourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnAutoGreyScaleImageIsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
    {
      AutoGreyableImage image = source as AutoGreyableImage;
      Boolean isEnabled = Convert.ToBoolean(args.NewValue);

      if (image != null && image.Source != null)
      {
        if (!isEnabled)
        {
          // convert image to greyscale
          BitmapSource bitmapImage = null;
          if (image.Source is BitmapSource)
          {
            bitmapImage = (BitmapSource)image.Source;
          }
          else
          {
            // A drawing or other non-bitmap source has no bitmap to convert, so it stays as it is.
            return;
          }
          // The greyscale format has no alpha channel, so the opacity mask built from the
          // untouched bitmap below keeps transparent pixels hidden.
          image.Source = new FormatConvertedBitmap(bitmapImage, PixelFormats.Gray32Float, null, 0);

          // Recreate the OpacityMask if the Image has a Background color assigned.
          image.OpacityMask = new ImageBrush(bitmapImage);
        }
        else
        {
          // A FormatConvertedBitmap is itself a BitmapSource, so it must be tested first; its
          // Source is the bitmap saved when the image was greyed.
          if (image.Source is FormatConvertedBitmap)
          {
            // revert image from greyscale to colored
            image.Source = ((FormatConvertedBitmap)image.Source).Source;
          }
          else if (image.Source is BitmapSource)
          {
            BitmapSource bitmapImage = (BitmapSource)image.Source;
            // A bitmap that was never greyed is still wrapped, here in Pbgra32, which keeps its
            // alpha channel.
            image.Source = new FormatConvertedBitmap(bitmapImage, PixelFormats.Pbgra32, null, 0);
          }
          image.OpacityMask = null;
        }
      }
    }
  }

}
