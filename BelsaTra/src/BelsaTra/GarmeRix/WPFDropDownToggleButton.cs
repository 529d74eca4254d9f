/*
 * Toggle-button counterpart of the drop-down button. A click with the pointer over the template's
 * arrow part first raises a bubbling ArrowButtonClick, and a handler that marks it handled stops
 * the inherited click behaviour from running at all. The arrow part is found again on every
 * template application and kept for OnClick to test.
 */
using System.Windows;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
    [TemplatePart(Name = "ArrowButton_PART", Type = typeof(FrameworkElement))]
    public class WPFDropDownToggleButton : WPFToggleButton
    {
     static WPFDropDownToggleButton()
     {
      // The arrow area is shown by default. The property is registered in the static constructor
      // together with the default style key override, which points WPF at a theme style keyed by
      // this type.
      IsArrowButtonVisibleProperty = DependencyProperty.Register("IsArrowButtonVisible", typeof(bool), typeof(WPFDropDownToggleButton), new PropertyMetadata(true));

      DefaultStyleKeyProperty.OverrideMetadata(typeof(WPFDropDownToggleButton), new FrameworkPropertyMetadata(typeof(WPFDropDownToggleButton)));
     }

     public static readonly DependencyProperty IsArrowButtonVisibleProperty;

     public bool IsArrowButtonVisible
     {
      get { return (bool)GetValue(IsArrowButtonVisibleProperty); }
      set { SetValue(IsArrowButtonVisibleProperty, value); }
     }

     public static readonly DependencyProperty ArrowButtonStyleProperty = DependencyProperty.Register("ArrowButtonStyle", typeof(Style), typeof(WPFDropDownToggleButton));

     public Style ArrowButtonStyle
     {
      get { return (Style)GetValue(ArrowButtonStyleProperty); }
      set { SetValue(ArrowButtonStyleProperty, value); }
     }

     public static readonly RoutedEvent ArrowButtonClickEvent = EventManager.RegisterRoutedEvent("ArrowButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WPFDropDownToggleButton));

     public event RoutedEventHandler ArrowButtonClick
     {
      add { AddHandler(ArrowButtonClickEvent, value); }
      remove { RemoveHandler(ArrowButtonClickEvent, value); }
     }

     private FrameworkElement arrowButton;

     public override void OnApplyTemplate()
     {
      base.OnApplyTemplate();

      // Null when the template has no element of that name or the element is not a
      // FrameworkElement.
      arrowButton = this.Template.FindName("ArrowButton_PART", this) as FrameworkElement;
     }

     /// <summary>
     /// Invoked when an unhandled <see cref="E:System.Windows.Controls.Primitives.ButtonBase.Click"/> routed event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
     /// </summary>
     protected override void OnClick()
     {
      if (GUIUtils.IsMouseReallyOver(arrowButton))
      {
       RoutedEventArgs e = new RoutedEventArgs(ArrowButtonClickEvent);
       RaiseEvent(e);
       // If the event is unhandled, execution falls through and the same click also goes to the
       // inherited handling.
       if (e.Handled)
        return;
      }

      base.OnClick();
     }
    }
}
