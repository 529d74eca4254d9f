/*
 * Attached IsChecked flag that copies each new value into the IsChecked of the ToggleButton it is
 * set on. On any other element the value is only stored. Clicks on the button are not written back
 * to the attached value.
 */
namespace BelsaTra.GarmeRix
{
  using System.Windows;
  using System.Windows.Controls.Primitives;

  public class ToggleButtonExtender
  {
    public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof (bool), typeof (ToggleButtonExtender), new PropertyMetadata(OnChanged));

    public static bool GetIsChecked(DependencyObject obj)
    {
      return (bool) obj.GetValue(IsCheckedProperty);
    }

    public static void SetIsChecked(DependencyObject obj, bool value)
    {
      obj.SetValue(IsCheckedProperty, value);
    }

    private static void OnChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
    {
      if (o is ToggleButton)
      {
        ((ToggleButton) o).IsChecked = (bool?) args.NewValue;
      }
    }
  }
}
