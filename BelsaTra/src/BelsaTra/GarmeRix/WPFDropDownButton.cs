/*
 * Button with a separate arrow area in its template. A click made while the pointer is over that
 * area first raises ArrowButtonClick, and normal click processing continues only when no handler
 * marks that event handled. The template part is looked up each time a template is applied, and
 * OnClick tests against that reference.
 */
using System.Windows;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
    [TemplatePart(Name = "ArrowButton_PART", Type = typeof(FrameworkElement))]
    public class WPFDropDownButton : WPFButton
    {
     /// <summary>
     /// Overriding the default style key makes WPF look up a theme style keyed by this type rather
     /// than by the base button's type.
     /// </summary>
     static WPFDropDownButton()
     {
      IsArrowButtonVisibleProperty = DependencyProperty.Register("IsArrowButtonVisible", typeof(bool), typeof(WPFDropDownButton), new PropertyMetadata(true));

      DefaultStyleKeyProperty.OverrideMetadata(typeof(WPFDropDownButton), new FrameworkPropertyMetadata(typeof(WPFDropDownButton)));
     }

     public static readonly DependencyProperty IsArrowButtonVisibleProperty;

     public bool IsArrowButtonVisible
     {
      get { return (bool)GetValue(IsArrowButtonVisibleProperty); }
      set { SetValue(IsArrowButtonVisibleProperty, value); }
     }

     public static readonly DependencyProperty ArrowButtonStyleProperty = DependencyProperty.Register("ArrowButtonStyle", typeof(Style), typeof(WPFDropDownButton));

     public Style ArrowButtonStyle
     {
      get { return (Style)GetValue(ArrowButtonStyleProperty); }
      set { SetValue(ArrowButtonStyleProperty, value); }
     }

     public static readonly RoutedEvent ArrowButtonClickEvent = EventManager.RegisterRoutedEvent("ArrowButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WPFDropDownButton));

     public event RoutedEventHandler ArrowButtonClick
     {
      add { AddHandler(ArrowButtonClickEvent, value); }
      remove { RemoveHandler(ArrowButtonClickEvent, value); }
     }

     private FrameworkElement arrowButton;

     public override void OnApplyTemplate()
     {
      base.OnApplyTemplate();

      // The as-cast yields null if the template lacks the named part or that part is not a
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
       // A handler that sets Handled suppresses the ordinary Click. Otherwise the arrow click also
       // counts as a normal click.
       if (e.Handled)
        return;
      }

      base.OnClick();
     }
    }
}
