/*
 * Runs an indeterminate progress animation: while the control is visible, a timer slides the thumb
 * back and forth across its track by changing the thumb's left margin, and hiding the control
 * stops the timer and hides the thumb. An attached property swaps the thumb's style between two
 * resource keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Windows.Threading;
using System.Windows.Automation;

namespace BelsaTra.GarmeRix
{
  public partial class BufferingFakeSlider : UserControl
  {
    public static readonly DependencyProperty IsInDetachedParentProperty = DependencyProperty.RegisterAttached("IsInDetachedParent", typeof(bool), typeof(BufferingFakeSlider),
      new PropertyMetadata(false, OnIsInDetachedParentChanged));
    public static bool GetIsInDetachedParent(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsInDetachedParentProperty);
    }
    public static void SetIsInDetachedParent(DependencyObject obj, bool value)
    {
      obj.SetValue(IsInDetachedParentProperty, value);
    }
    /// <summary>
    /// Acts only when the property is set on the slider itself; SetResourceReference looks the
    /// style up by key, so it also follows later changes to that resource.
    /// </summary>
    private static void OnIsInDetachedParentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      BufferingFakeSlider f = d as BufferingFakeSlider;
      if ((f != null) && (e.NewValue is bool))
      {
        string key = (bool)e.NewValue ? "Style_SliderThumb_Detached" : "Style_SliderThumb";
        f.thmb.SetResourceReference(FrameworkElement.StyleProperty, key);
      }

    }


    /// <summary>
    /// Each tick moves 2.5 percent of the travel: with a track 220 wide and a thumb 20 wide, the
    /// travel is 200, a step is 5, and one pass takes 40 ticks, about two seconds.
    /// </summary>
    const int milliseconds = 50;
    const double percentsToMove = 2.5;
    private DispatcherTimer slideTimer = new DispatcherTimer()
    {
      Interval = new TimeSpan(0, 0, 0, 0, milliseconds),
      IsEnabled = false
    };
    private int direction = 0;
    public BufferingFakeSlider()
    {
      InitializeComponent();
      // Calling Stop before the timer is wired leaves the thumb hidden until the control first
      // becomes visible.
      Stop();
      slideTimer.Tick += new EventHandler(slideTimer_Tick);

      IsVisibleChanged += new DependencyPropertyChangedEventHandler(BufferingFakeSlider_IsVisibleChanged);

    }

    private void BufferingFakeSlider_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsVisible) Start(); else Stop();
    }

    public void Start()
    {
      Stop();
      direction = 1;
      var margin = thmb.Margin;
      thmb.Margin = new Thickness(0, margin.Top, margin.Right, margin.Bottom);
      thmb.Visibility = System.Windows.Visibility.Visible;
      slideTimer.IsEnabled = true;
      slideTimer.Start();
    }
    public void Stop()
    {
      slideTimer.IsEnabled = false;
      slideTimer.Stop();
      thmb.Visibility = System.Windows.Visibility.Hidden;
      direction = 0;
    }

    /// <summary>
    /// The position is clamped at either end before the direction flips, so the thumb never leaves
    /// the track; with direction 0 after Stop it stays where it is.
    /// </summary>
    void slideTimer_Tick(object sender, EventArgs e)
    {
      if (!IsVisible) return;
      var margin = thmb.Margin;
      double left = margin.Left;
      left += direction * (gridSlideMargins.ActualWidth - thmb.ActualWidth) * percentsToMove / 100.0;
      if (left >= (gridSlideMargins.ActualWidth - thmb.ActualWidth))
      {
        left = (gridSlideMargins.ActualWidth - thmb.ActualWidth);
        direction = -1;
      }
      if (left <= 0.0)
      {
        left = 0.0;
        direction = +1;
      }
      thmb.Margin = new Thickness(left, margin.Top, margin.Right, margin.Bottom);
    }

  }
}
