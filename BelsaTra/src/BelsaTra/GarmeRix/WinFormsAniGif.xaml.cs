/*
 * Shows an animated GIF inside a WPF control through a Windows Forms PictureBox. Setting GifSource
 * reloads the picture: the previous bitmap and its stream are released, then the new one is read
 * from an application resource URI and stretched to the box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
  /// <summary>
  /// Interaction logic for WinFormsAniGif.xaml
  /// </summary>
  public partial class WinFormsAniGif
  {
    public WinFormsAniGif()
    {
      InitializeComponent();
    }
    public static readonly DependencyProperty GifSourceProperty = DependencyProperty.Register("GifSource", typeof(string), typeof(WinFormsAniGif),
                                                     new UIPropertyMetadata(string.Empty, GifSourcePropertyChanged));
    public string GifSource
    {
      get { return (string)GetValue(GifSourceProperty); }
      set { SetValue(GifSourceProperty, value); }
    }

    static void GifSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      WinFormsAniGif winFormsAniGif = sender as WinFormsAniGif;
      if (winFormsAniGif != null)
      {
        winFormsAniGif.UpdateAnimation();
      }
    }

    private System.Drawing.Bitmap lastBmp = null;
    /// <summary>
    /// System.Drawing.Bitmap reads from its source stream for its whole lifetime, so the stream is
    /// kept open until the bitmap is disposed.
    /// </summary>
    private System.IO.Stream lastStream = null;
    private void UpdateAnimation() {
      // The box is cleared before the old bitmap is disposed, and any parse or load failure is
      // swallowed, leaving the box empty.
      try {
        pictureBox.Image = null;
        if (lastBmp != null) {
          lastBmp.Dispose();
          lastBmp = null;
        }
        if (lastStream != null) {
          lastStream.Close();
          lastStream.Dispose();
          lastStream = null;
        }
        if (GifSource!=null) {
          var uri = new  Uri(GifSource);
          if(uri != null) {
            lastStream = System.Windows.Application.GetResourceStream(uri).Stream; 
            lastBmp = new System.Drawing.Bitmap(lastStream);
            pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox.Image = lastBmp;
          }
        }
      } catch (Exception) {
      }
    }
  }
}
