/*
 * Image whose Source follows State, choosing among four icons. State and every icon share one
 * change callback, so setting State or any icon re-evaluates the choice. A null icon for the
 * current state, or a State outside 0 to 3, leaves Source unchanged, so the image keeps showing
 * the previous picture.
 */
using System.Windows;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
    public class WPF4StateImage : System.Windows.Controls.Image
    {
     public int State
     {
      get { return (int)GetValue(StateProperty); }
      set { SetValue(StateProperty, value); }
     }

     public ImageSource Icon0
     {
      get { return (ImageSource)GetValue(Icon0Property); }
      set { SetValue(Icon0Property, value); }
     }

     public ImageSource Icon1
     {
      get { return (ImageSource)GetValue(Icon1Property); }
      set { SetValue(Icon1Property, value); }
     }

     public ImageSource Icon2
     {
      get { return (ImageSource)GetValue(Icon2Property); }
      set { SetValue(Icon2Property, value); }
     }

     public ImageSource Icon3
     {
      get { return (ImageSource)GetValue(Icon3Property); }
      set { SetValue(Icon3Property, value); }
     }

     /// <summary>
     /// The default of 0 raises no callback, so a fresh image shows Icon0 when Icon0 is set, not
     /// when the image is created.
     /// </summary>
     public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(int), typeof(WPF4StateImage), new PropertyMetadata(0, OnAnyChange));

     public static readonly DependencyProperty Icon0Property = DependencyProperty.Register("Icon0", typeof(ImageSource), typeof(WPF4StateImage), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon1Property = DependencyProperty.Register("Icon1", typeof(ImageSource), typeof(WPF4StateImage), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon2Property = DependencyProperty.Register("Icon2", typeof(ImageSource), typeof(WPF4StateImage), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon3Property = DependencyProperty.Register("Icon3", typeof(ImageSource), typeof(WPF4StateImage), new PropertyMetadata(null, OnAnyChange));

     private static void OnAnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
     {
      WPF4StateImage img = (WPF4StateImage)d;
      if (img == null)
       return;
      img.UpdateSrc();
     }
     /// <summary>
     /// Example: State 1 with Icon1 set assigns Icon1 to Source. If Icon1 is later set to null, the
     /// callback runs but the check skips the assignment, and the old picture stays.
     /// </summary>
     private void UpdateSrc()
     {
      switch (State)
      {
       case 0:
        if (Icon0 != null) Source = Icon0;
        break;
       case 1:
        if (Icon1 != null) Source = Icon1;
        break;
       case 2:
        if (Icon2 != null) Source = Icon2;
        break;
       case 3:
        if (Icon3 != null) Source = Icon3;
        break;
      }
     }
    }
}
