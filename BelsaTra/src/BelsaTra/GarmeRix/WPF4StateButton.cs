/*
 * Turns a button into a four-way switch: State picks one of four slots, and each slot holds a
 * tooltip, text content, image, icon content and enabled flag for that state. Every dependency
 * property here, State included, shares the OnAnyChange callback. So changing the state or any
 * slot value re-runs UpdateButton, which copies the current slot's values onto the inherited
 * ToolTip, Content, ImageSource, IconContent and IsEnabled. Slot values left unset are skipped, so
 * the button keeps whatever an earlier state or a direct assignment put there. UpdateButton is
 * virtual so a subclass can add per-state values of its own around this copy.
 */
using System.Windows;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
    public class WPF4StateButton : WPFButton
    {
     /// <summary>
     /// Selects which numbered slot UpdateButton applies. Only 0 to 3 have an effect; any other
     /// value changes nothing and leaves the button as the last valid state set it.
     /// </summary>
     public int State
     {
      get { return (int)GetValue(StateProperty); }
      set { SetValue(StateProperty, value); }
     }

     public string ToolTip0
     {
      get { return (string)GetValue(ToolTip0Property); }
      set { SetValue(ToolTip0Property, value); }
     }

     public string ToolTip1
     {
      get { return (string)GetValue(ToolTip1Property); }
      set { SetValue(ToolTip1Property, value); }
     }

     public string ToolTip2
     {
      get { return (string)GetValue(ToolTip2Property); }
      set { SetValue(ToolTip2Property, value); }
     }

     public string ToolTip3
     {
      get { return (string)GetValue(ToolTip3Property); }
      set { SetValue(ToolTip3Property, value); }
     }

     public string Content0
     {
      get { return (string)GetValue(Content0Property); }
      set { SetValue(Content0Property, value); }
     }

     public string Content1
     {
      get { return (string)GetValue(Content1Property); }
      set { SetValue(Content1Property, value); }
     }

     public string Content2
     {
      get { return (string)GetValue(Content2Property); }
      set { SetValue(Content2Property, value); }
     }

     public string Content3
     {
      get { return (string)GetValue(Content3Property); }
      set { SetValue(Content3Property, value); }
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

     public object IconContent0
     {
      get { return GetValue(IconContent0Property); }
      set { SetValue(IconContent0Property, value); }
     }

     public object IconContent1
     {
      get { return GetValue(IconContent1Property); }
      set { SetValue(IconContent1Property, value); }
     }

     public object IconContent2
     {
      get { return GetValue(IconContent2Property); }
      set { SetValue(IconContent2Property, value); }
     }

     public object IconContent3
     {
      get { return GetValue(IconContent3Property); }
      set { SetValue(IconContent3Property, value); }
     }

     /// <summary>
     /// Nullable so that null can mean "leave IsEnabled alone" for this state, while an explicit
     /// true or false is copied to IsEnabled when the state is applied; the other three slots work
     /// the same way.
     /// </summary>
     public bool? IsEnabled0
     {
      get { return (bool?)GetValue(IsEnabled0Property); }
      set { SetValue(IsEnabled0Property, value); }
     }

     public bool? IsEnabled1
     {
      get { return (bool?)GetValue(IsEnabled1Property); }
      set { SetValue(IsEnabled1Property, value); }
     }

     public bool? IsEnabled2
     {
      get { return (bool?)GetValue(IsEnabled2Property); }
      set { SetValue(IsEnabled2Property, value); }
     }

     public bool? IsEnabled3
     {
      get { return (bool?)GetValue(IsEnabled3Property); }
      set { SetValue(IsEnabled3Property, value); }
     }

     /// <summary>
     /// Defaults to 0, and WPF does not raise the change callback for a default value, so nothing
     /// is copied onto the button until State or a slot property is actually set. On a fresh
     /// button, setting Content0 is enough to show it, because State is already 0.
     /// </summary>
     public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(int), typeof(WPF4StateButton), new PropertyMetadata(0, OnAnyChange));

     /// <summary>
     /// Every slot property uses OnAnyChange, even slots other than the current one. Changing
     /// ToolTip2 while State is 0 just re-applies slot 0, so the order in which properties are
     /// assigned in markup does not matter.
     /// </summary>
     public static readonly DependencyProperty ToolTip0Property = DependencyProperty.Register("ToolTip0", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty ToolTip1Property = DependencyProperty.Register("ToolTip1", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty ToolTip2Property = DependencyProperty.Register("ToolTip2", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty ToolTip3Property = DependencyProperty.Register("ToolTip3", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));

     public static readonly DependencyProperty Content0Property = DependencyProperty.Register("Content0", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Content1Property = DependencyProperty.Register("Content1", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Content2Property = DependencyProperty.Register("Content2", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Content3Property = DependencyProperty.Register("Content3", typeof(string), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));

     public static readonly DependencyProperty Icon0Property = DependencyProperty.Register("Icon0", typeof(ImageSource), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon1Property = DependencyProperty.Register("Icon1", typeof(ImageSource), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon2Property = DependencyProperty.Register("Icon2", typeof(ImageSource), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty Icon3Property = DependencyProperty.Register("Icon3", typeof(ImageSource), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));

     public static readonly DependencyProperty IconContent0Property = DependencyProperty.Register("IconContent0", typeof(object), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IconContent1Property = DependencyProperty.Register("IconContent1", typeof(object), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IconContent2Property = DependencyProperty.Register("IconContent2", typeof(object), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IconContent3Property = DependencyProperty.Register("IconContent3", typeof(object), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));

     /// <summary>
     /// With a null default, a state whose IsEnabledN is never set never touches IsEnabled, which
     /// stays at whatever the previous state or the owner set.
     /// </summary>
     public static readonly DependencyProperty IsEnabled0Property = DependencyProperty.Register("IsEnabled0", typeof(bool?), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IsEnabled1Property = DependencyProperty.Register("IsEnabled1", typeof(bool?), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IsEnabled2Property = DependencyProperty.Register("IsEnabled2", typeof(bool?), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));
     public static readonly DependencyProperty IsEnabled3Property = DependencyProperty.Register("IsEnabled3", typeof(bool?), typeof(WPF4StateButton), new PropertyMetadata(null, OnAnyChange));

     /// <summary>
     /// Static change callback shared by all of this class's properties. The cast holds because
     /// each of these properties is registered with this class as owner, and the virtual call lets
     /// a subclass override run as well.
     /// </summary>
     private static void OnAnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
     {
      var button = (WPF4StateButton)d;
      button.UpdateButton();
     }

     /// <summary>
     /// Copies the current slot onto the button's real properties, skipping null references and
     /// enabled flags without a value. Example: State 0 with Content0 "Play", then State is set to
     /// 1 with Content1 null; case 1 skips Content, so the button still reads "Play". To change a
     /// value in a given state, that slot must hold an explicit value.
     /// </summary>
     protected virtual void UpdateButton()
     {
      switch (State)
      {
       case 0:
        if (ToolTip0 != null) ToolTip = ToolTip0;
        if (Content0 != null) Content = Content0;
        // ImageSource and IconContent are inherited members; this method only feeds them, and how
        // they appear depends on the base class and its template.
        if (Icon0 != null) ImageSource = Icon0;
        if (IconContent0 != null) IconContent = IconContent0;
        // Only a slot with an explicit true or false changes IsEnabled. The HasValue check also
        // avoids reading Value on a null nullable, which would throw.
        if (IsEnabled0.HasValue) IsEnabled = IsEnabled0.Value;
        break;
       case 1:
        if (ToolTip1 != null) ToolTip = ToolTip1;
        if (Content1 != null) Content = Content1;
        if (Icon1 != null) ImageSource = Icon1;
        if (IconContent1 != null) IconContent = IconContent1;
        if (IsEnabled1.HasValue) IsEnabled = IsEnabled1.Value;
        break;
       case 2:
        if (ToolTip2 != null) ToolTip = ToolTip2;
        if (Content2 != null) Content = Content2;
        if (Icon2 != null) ImageSource = Icon2;
        if (IconContent2 != null) IconContent = IconContent2;
        if (IsEnabled2.HasValue) IsEnabled = IsEnabled2.Value;
        break;
       case 3:
        if (ToolTip3 != null) ToolTip = ToolTip3;
        if (Content3 != null) Content = Content3;
        if (Icon3 != null) ImageSource = Icon3;
        if (IconContent3 != null) IconContent = IconContent3;
        if (IsEnabled3.HasValue) IsEnabled = IsEnabled3.Value;
        break;
      }
     }
    }
}
