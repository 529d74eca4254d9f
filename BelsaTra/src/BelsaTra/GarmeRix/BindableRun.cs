/*
 * Copies each new BoundText value into the Run's Text, so the text can be set through a registered
 * dependency property and bound.
 */
using System.Windows;
using System.Windows.Documents;

namespace BelsaTra.GarmeRix
{
  /// <summary>
  /// Wraps run and exposes BoundText property
  /// </summary>
  public class BindableRun : Run
  {
    public static readonly DependencyProperty BoundTextProperty = DependencyProperty.Register(
      "BoundText", typeof(string), typeof(BindableRun), new PropertyMetadata(onBoundTextChanged));

    /// <summary>
    /// Changes flow one way only: setting Text directly does not update BoundText.
    /// </summary>
    private static void onBoundTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((Run)d).Text = (string)e.NewValue;
    }

    public string BoundText
    {
      get { return (string)GetValue(BoundTextProperty); }
      set { SetValue(BoundTextProperty, value); }
    }
  }
}
