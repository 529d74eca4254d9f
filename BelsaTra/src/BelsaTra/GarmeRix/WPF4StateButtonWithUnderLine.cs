/*
 * Extends the four-state button with a per-state underline flag and grayed flag.
 * IsUnderlineVisible and IsGrayed are outputs: they have no change callback and are written by the
 * overriding UpdateButton from the slot that matches State, after which the base copy of tooltip,
 * content, icons and enabled flag runs. Changes to inherited properties reach this override
 * through the virtual call in the base callback. Changes to the new per-state flags reach it
 * through this class's own callback. Either kind of change therefore refreshes both sets of
 * values.
 */
using System.Windows;

namespace BelsaTra.GarmeRix
{
    public class WPF4StateButtonWithUnderLine : WPF4StateButton
    {
     /// <summary>
     /// Set by UpdateButton. A direct assignment lasts only until the next change to State or to a
     /// slot property while State is 0 to 3.
     /// </summary>
     public bool IsUnderlineVisible
     {
      get { return (bool)GetValue(IsUnderlineVisibleProperty); }
      set { SetValue(IsUnderlineVisibleProperty, value); }
     }

     public bool IsUnderlined0
     {
      get { return (bool)GetValue(IsUnderlined0Property); }
      set { SetValue(IsUnderlined0Property, value); }
     }

     public bool IsUnderlined1
     {
      get { return (bool)GetValue(IsUnderlined1Property); }
      set { SetValue(IsUnderlined1Property, value); }
     }

     public bool IsUnderlined2
     {
      get { return (bool)GetValue(IsUnderlined2Property); }
      set { SetValue(IsUnderlined2Property, value); }
     }

     public bool IsUnderlined3
     {
      get { return (bool)GetValue(IsUnderlined3Property); }
      set { SetValue(IsUnderlined3Property, value); }
     }

     public bool IsGrayed
     {
      get { return (bool)GetValue(IsGrayedProperty); }
      set { SetValue(IsGrayedProperty, value); }
     }

     public bool IsGrayed0
     {
      get { return (bool)GetValue(IsGrayed0Property); }
      set { SetValue(IsGrayed0Property, value); }
     }

     public bool IsGrayed1
     {
      get { return (bool)GetValue(IsGrayed1Property); }
      set { SetValue(IsGrayed1Property, value); }
     }

     public bool IsGrayed2
     {
      get { return (bool)GetValue(IsGrayed2Property); }
      set { SetValue(IsGrayed2Property, value); }
     }

     public bool IsGrayed3
     {
      get { return (bool)GetValue(IsGrayed3Property); }
      set { SetValue(IsGrayed3Property, value); }
     }

     /// <summary>
     /// No callback here, so UpdateButton writing this property does not re-enter UpdateButton.
     /// </summary>
     public static readonly DependencyProperty IsUnderlineVisibleProperty = DependencyProperty.Register("IsUnderlineVisible", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new UIPropertyMetadata(false));

     /// <summary>
     /// These are plain bools defaulting to false, so unlike the base slots every state always
     /// writes its flag. Switching from an underlined state 0 to state 1 with IsUnderlined1 unset
     /// turns the underline off.
     /// </summary>
     public static readonly DependencyProperty IsUnderlined0Property = DependencyProperty.Register("IsUnderlined0", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsUnderlined1Property = DependencyProperty.Register("IsUnderlined1", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsUnderlined2Property = DependencyProperty.Register("IsUnderlined2", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsUnderlined3Property = DependencyProperty.Register("IsUnderlined3", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));

     public static readonly DependencyProperty IsGrayedProperty = DependencyProperty.Register("IsGrayed", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new UIPropertyMetadata(false));

     public static readonly DependencyProperty IsGrayed0Property = DependencyProperty.Register("IsGrayed0", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsGrayed1Property = DependencyProperty.Register("IsGrayed1", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsGrayed2Property = DependencyProperty.Register("IsGrayed2", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));
     public static readonly DependencyProperty IsGrayed3Property = DependencyProperty.Register("IsGrayed3", typeof(bool), typeof(WPF4StateButtonWithUnderLine), new PropertyMetadata(false, OnAnyChange));

     /// <summary>
     /// Separate callback for this class's properties, whose owner type makes the cast to the
     /// subclass hold. It ends in the same override that the base callback reaches.
     /// </summary>
     private static void OnAnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
     {
      var button = (WPF4StateButtonWithUnderLine)d;
      button.UpdateButton();
     }

     /// <summary>
     /// Example: State 2 with IsUnderlined2 true and IsGrayed2 false sets IsUnderlineVisible true
     /// and IsGrayed false, then base.UpdateButton applies slot 2 of the inherited values. For a
     /// State outside 0 to 3, neither flag changes.
     /// </summary>
     protected override void UpdateButton()
     {
      switch (State)
      {
       case 0:
        IsUnderlineVisible = IsUnderlined0;
        IsGrayed = IsGrayed0;
        break;
       case 1:
        IsUnderlineVisible = IsUnderlined1;
        IsGrayed = IsGrayed1;
        break;
       case 2:
        IsUnderlineVisible = IsUnderlined2;
        IsGrayed = IsGrayed2;
        break;
       case 3:
        IsUnderlineVisible = IsUnderlined3;
        IsGrayed = IsGrayed3;
        break;
      }
      base.UpdateButton();
     }
    }
}
