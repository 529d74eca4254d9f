/*
 * Hosts any number of child elements inside a private Grid that is set as the control's Content,
 * and carries two boolean flags, IsAnimated and ShouldStopAnimation. PauseAnimation raises the
 * stop flag only while IsAnimated is true, and StartTemporaryPausedAnimation clears it whatever
 * its state. Neither method runs an animation itself; they only change the flags.
 */
namespace BelsaTra.GarmeRix
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Markup;
  using Utils;

  /// <summary>
  /// Child elements written in markup go into Children, and so into the Grid, instead of replacing
  /// Content.
  /// </summary>
  [ContentProperty("Children")]
  public class AnimatedControl : ContentControl
  {
    public static readonly DependencyProperty IsAnimatedProperty =
            DependencyProperty.Register("IsAnimated", typeof(bool), typeof(AnimatedControl),
                new PropertyMetadata(false, OnIsAnimatedPropertyChanged));

    public static readonly DependencyProperty ShouldStopAnimationProperty =
            DependencyProperty.Register("ShouldStopAnimation", typeof(bool), typeof(AnimatedControl),
                                        new PropertyMetadata(false));

    private readonly Grid _childContainer;

    public AnimatedControl()
    {
      _childContainer = new Grid();
      Content = _childContainer;
    }

    public bool IsAnimated
    {
      get => (bool)GetValue(IsAnimatedProperty);
      set => SetValue(IsAnimatedProperty, value);
    }

    public bool ShouldStopAnimation
    {
      get => (bool)GetValue(ShouldStopAnimationProperty);
      set => SetValue(ShouldStopAnimationProperty, value);
    }

    /// <summary>
    /// Returns the Grid's own collection, so adding or removing here changes what the control
    /// displays.
    /// </summary>
    public UIElementCollection Children => _childContainer.Children;


    private static void OnIsAnimatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public void PauseAnimation()
    {
      // When IsAnimated is false the call does nothing, so the stop flag stays as it was.
      if (IsAnimated)
        ShouldStopAnimation = true;
    }

    public void StartTemporaryPausedAnimation()
    {
      ShouldStopAnimation = false;
    }
  }
}
