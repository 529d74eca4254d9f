/*
 * Estimates an image's dominant color by sampling 2000 random pixels in each of two passes. The
 * first pass builds a hue histogram, one bin per whole degree, weighted by saturation, leaving out
 * near-black, near-white and almost grey pixels. The second pass looks only at pixels of the
 * winning hue and sorts them into ten saturation bands. The hue, the middle saturation of the
 * heaviest band and that band's mean brightness are then turned into RGB by ConvertHsbToRgb. The
 * overloads take a file path or a WPF ImageSource, convert it to a GDI+ Bitmap and return a WPF
 * Color. Sampling uses the shared static Random, so repeated calls can give different colors, and
 * the cancellation token is checked before each pixel read.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using System.IO;
using System.Linq;
using System.Threading;
using Color = System.Drawing.Color;

namespace GarmeRix
{
    public class DominantColorHelper
    {
        private static Random random = new Random();

        public static System.Windows.Media.Color? GetDominantColor(CancellationToken ct, string imagePath)
        {
            // A null, empty or whitespace-only path gives null.
            if (string.IsNullOrWhiteSpace(imagePath))
                return null;

            // The bitmap is disposed once sampled, which closes the image file.
            using (var bitmap = (Bitmap)Image.FromFile(imagePath))
            {
                var color = GetDominantColor(ct, bitmap);

                return ConvertColorToWpf(color);
            }
        }

        public static System.Windows.Media.Color? GetDominantColor(CancellationToken ct, ImageSource imgSource)
        {
            if (imgSource == null)
                return null;

            // Only an ImageSource without a Dispatcher is sampled, which is what a frozen
            // Freezable has; any other source gives null.
            if (imgSource.Dispatcher != null)
                return null;

            using (var bitmap = ConvertBitmapSource2WinFormsBitmap(imgSource))
            {
                var color = GetDominantColor(ct, bitmap);
                return ConvertColorToWpf(color);
            }
        }

        private static Bitmap ConvertBitmapSource2WinFormsBitmap(ImageSource imageSource)
        {
            var bs = imageSource as System.Windows.Media.Imaging.BitmapSource;
            Bitmap bitmap;
            // The source is encoded as BMP into memory so that GDI+ can load it as a Bitmap.
            using (var outStream = new MemoryStream())
            {
                var enc = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bs));
                enc.Save(outStream);
                // GDI+ reads a stream's bitmap from the stream for as long as it lives, so a copy
                // that does not depend on the stream is returned.
                using (var streamBitmap = new System.Drawing.Bitmap(outStream))
                    bitmap = new System.Drawing.Bitmap(streamBitmap);
            }
            return bitmap;
        }

        public static System.Windows.Media.Color ConvertColorToWpf(System.Drawing.Color c)
        {
            var color = new System.Windows.Media.Color();
            // The channels, alpha included, are copied over unchanged.
            color.A = Convert.ToByte(c.A);
            color.R = Convert.ToByte(c.R);
            color.G = Convert.ToByte(c.G);
            color.B = Convert.ToByte(c.B);

            return color;
        }

        public static System.Drawing.Color GetDominantColor(CancellationToken ct, Bitmap myBitmap)
        {
            float[] hue_count = new float[360];
            for (int h = 0; h < 360; h++)
            {
                hue_count[h] = 0; // zero all
            }

            /* Generate 2,000 random pixel pairs */
            var randomCoordinates = Enumerable.Range(0, 2000)
                .Select(n => new { I = n, J = (int)(random.NextDouble() * myBitmap.Width) })
                .Select(a => new { A = a, J = (int)(random.NextDouble() * myBitmap.Height) })
                .Select(b => new { I = b.A.J, J = b.J });

            // Each pair holds an x in [0, Width) and a y in [0, Height); NextDouble is below 1, so
            // the truncated coordinates stay inside the bitmap.
            foreach (var pixelPair in randomCoordinates)
            {
                int i = pixelPair.I;
                int j = pixelPair.J;

                ct.ThrowIfCancellationRequested();

                Color color_px;
                color_px = myBitmap.GetPixel(i, j);
                int hue_px = (int)color_px.GetHue(); // range 0-360
                // Pixels with brightness outside (0.05, 0.95), or with saturation at or below
                // 0.01, do not vote. Each remaining pixel adds its saturation, so vivid pixels
                // count more. For example, two pixels at hue 200 with saturation 0.8 add up to
                // 1.6, which beats three pixels at hue 30 with saturation 0.3, adding up to 0.9.
                if ((color_px.GetBrightness() < 0.95) &&
                    (color_px.GetBrightness() > 0.05) &&
                    (color_px.GetSaturation() > 0.01))
                {
                    hue_count[hue_px] += color_px.GetSaturation();
                }
            }

            // The comparison is strict, so a tie goes to the lowest hue, and max_index stays -1
            // when no pixel voted.
            int max_index = -1;
            float max = 0;
            for (int h = 0; h < 360; h++)
            {
                if (hue_count[h] > max)
                {
                    max = hue_count[h];
                    max_index = h;
                }
            }

            float[] saturation_count = new float[10];
            float[] sum_brightness = new float[10];
            float[] sum_total = new float[10];
            for (int i = 0; i < 10; i++)
            {
                saturation_count[i] = 0;
                sum_brightness[i] = 0;
                sum_total[i] = 0;
            }


            /* Generate 2,000 random pixel pairs */
            randomCoordinates = Enumerable.Range(0, 2000)
                .Select(n => new { I = n, J = (int)(random.NextDouble() * myBitmap.Width) })
                .Select(a => new { A = a, J = (int)(random.NextDouble() * myBitmap.Height) })
                .Select(b => new { I = b.A.J, J = b.J });
            foreach (var pixelPair in randomCoordinates)
            {
                int i = pixelPair.I;
                int j = pixelPair.J;

                ct.ThrowIfCancellationRequested();

                Color color_px;
                color_px = myBitmap.GetPixel(i, j);
                int hue_px = (int)color_px.GetHue(); // range 0-360
                // A fresh random sample is taken, and only pixels whose whole hue degree equals
                // the winner count.
                if (hue_px == max_index)
                {
                    // The band is the saturation's tenths digit, so 0.65 goes to band 6; a
                    // saturation of 1.0 gives 10 and is clamped to band 9 below.
                    int saturation = (int)(color_px.GetSaturation() * 10f);
                    float overall_saturation = color_px.GetSaturation();
                    // Band 0 pixels all weigh 0.01, and a pixel with zero brightness weighs
                    // nothing, although it still counts toward the band's mean brightness.
                    if (saturation == 0) overall_saturation = 0.01f;
                    if (color_px.GetBrightness() <= 0f) overall_saturation = 0f;

                    if (saturation >= 10) saturation = 9;
                    saturation_count[saturation] += 1f * overall_saturation; // trying to bias toward objects with more overall color
                    sum_total[saturation]++;
                    sum_brightness[saturation] += color_px.GetBrightness();
                }
            }

            // As with the hue, a tie goes to the lower band, and -1 means no band got any weight.
            int max_index2 = -1;
            float max2 = 0;
            for (int h = 0; h < 10; h++)
            {
                if (saturation_count[h] > max2)
                {
                    max2 = saturation_count[h];
                    max_index2 = h;
                }
            }

            double avgBrightness = 0.5;
            double avgSaturation = 0;
            // With no winning band, for example when the first pass found no hue, the result is
            // saturation 0 and brightness 0.5. ConvertHsbToRgb then gives the grey 128,128,128,
            // because Convert.ToInt32 rounds 127.5 to the even 128.
            if (max_index2 != -1)
            {
                // avgBrightness is the mean brightness of the winning band, and avgSaturation the
                // band's mid saturation, e.g. band 6 gives 0.65.
                avgBrightness = sum_brightness[max_index2] / sum_total[max_index2];
                avgSaturation = (max_index2 + 0.5) / 10;
            }

            return ConvertHsbToRgb(max_index, avgSaturation, avgBrightness);
        }

        /// <summary>
        /// b is used like HSL lightness. For example, h=200, s=0.5, b=0.5 gives fMax 0.75 and fMin
        /// 0.25. The sextant is 3. h becomes 200/60 - 4 = -0.667, so fMid = 0.25 + 0.667*0.5 =
        /// 0.583. Scaled to 255 and rounded, that is 191, 149 and 64, and sextant 3 orders them as
        /// the RGB color 64,149,191.
        /// </summary>
        private static Color ConvertHsbToRgb(double h, double s, double b)
        {
            int alpha = 255;
            // With no saturation, every channel equals b scaled to 255.
            if (0.0 == s)
            {
                return Color.FromArgb(alpha, Convert.ToInt32(b * 255),
                  Convert.ToInt32(b * 255), Convert.ToInt32(b * 255));
            }


            double fMax, fMid, fMin;
            int iSextant, iMax, iMid, iMin;

            if (0.5 < b)
            {
                fMax = b - (b * s) + s;
                fMin = b + (b * s) - s;
            }
            else
            {
                fMax = b + (b * s);
                fMin = b - (b * s);
            }

            // The sextant is taken from the hue before the shift for 300 degrees and above.
            iSextant = (int)Math.Floor(h / 60.0);
            if (300.0 <= h)
            {
                h -= 360.0;
            }
            h /= 60.0;
            h -= 2.0f * (float)Math.Floor(((iSextant + 1.0f) % 6f) / 2.0f);
            if (0 == iSextant % 2)
            {
                fMid = h * (fMax - fMin) + fMin;
            }
            else
            {
                fMid = fMin - h * (fMax - fMin);
            }

            iMax = Convert.ToInt32(fMax * 255);
            iMid = Convert.ToInt32(fMid * 255);
            iMin = Convert.ToInt32(fMin * 255);

            // Each sextant assigns the max, mid and min levels to different channels; the default
            // case covers sextant 0.
            switch (iSextant)
            {
                case 1:
                    return Color.FromArgb(alpha, iMid, iMax, iMin);
                case 2:
                    return Color.FromArgb(alpha, iMin, iMax, iMid);
                case 3:
                    return Color.FromArgb(alpha, iMin, iMid, iMax);
                case 4:
                    return Color.FromArgb(alpha, iMid, iMin, iMax);
                case 5:
                    return Color.FromArgb(alpha, iMax, iMin, iMid);
                default:
                    return Color.FromArgb(alpha, iMax, iMid, iMin);
            }
        }
    }
}
