/*
 * Shows one CommandMenuItem as a control by binding its data context, icon, icon template
 * selector, visibility and enabled state to that item. The tooltip is built from the item's
 * ToolTip or, failing that, from its Header formatted with HeaderStringFormat. A left-button press
 * records the time, and the release raises the item's click only if it comes within one second of
 * that press.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ManagedInterfaces;
using BelsaTra.GarmeRix;
using BelsaTra.Utils;


namespace BelsaTra.GarmeRix.CommandMenuFramework
{
	public class OverlayButton : Control
	{

		#region DependencyProperties

    /// <summary>
    /// The default for IconTemplateSelector is a single DataTemplateSelector instance, shared by
    /// every element that has no value of its own.
    /// </summary>
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(OverlayButton), new PropertyMetadata(null)); 
    public static readonly DependencyProperty IconTemplateSelectorProperty = DependencyProperty.RegisterAttached("IconTemplateSelector", typeof(DataTemplateSelector), typeof(OverlayButton), new PropertyMetadata(new DataTemplateSelector()));

    static OverlayButton()
    {
      // Points the default style key at this type, so the control takes the style defined for
      // OverlayButton and not the one for Control.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OverlayButton),
        new FrameworkPropertyMetadata(typeof(OverlayButton)));
    }
    #endregion

    // ---------------------------------------------------------------

    public OverlayButton(CommandMenuItem linkedItem)
    {
      LinkedItem = linkedItem;

      // Every binding names the item as its Source instead of relying on DataContext, so each one
      // keeps reading the item even though DataContext is itself replaced by this first binding.
      this.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = linkedItem });      
      // A FrameworkElement icon goes through IconConverter and is passed on as its XamlClone
      // result; any other icon value is passed on unchanged.
      this.SetBinding(IconProperty, new Binding("Icon") { Source = linkedItem, Converter = new IconConverter() });
      this.SetBinding(IconTemplateSelectorProperty, new Binding("IconTemplateSelector") { Source = linkedItem });
      this.SetBinding(Control.VisibilityProperty, new Binding("Visibility") { Source = linkedItem });
      this.SetBinding(Control.IsEnabledProperty, new Binding("IsEnabled") { Source = linkedItem });

      // The three item values arrive in the order ToolTip, Header, HeaderStringFormat, which is
      // the order ToolTipMultiConverter reads by index.
      var multiBinding = new MultiBinding() { Converter = new ToolTipMultiConverter() };
      multiBinding.Bindings.Add(new Binding("ToolTip") { Source = linkedItem });
      multiBinding.Bindings.Add(new Binding("Header") { Source = linkedItem });
      multiBinding.Bindings.Add(new Binding("HeaderStringFormat") { Source = linkedItem });
      this.SetBinding(FrameworkElement.ToolTipProperty, multiBinding);
    }
	  #region Properties

    public CommandMenuItem LinkedItem { get; }

    public object Icon
    {
      get { return GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }

    public DataTemplateSelector IconTemplateSelector
    {
      get { return (DataTemplateSelector)GetValue(IconTemplateSelectorProperty); }
      set { SetValue(IconTemplateSelectorProperty, value); }
    }

    /// <summary>
    /// Starts at -1 until a position is assigned.
    /// </summary>
    internal int VisibleIndex { get; set; } = -1;

		#endregion

    // ---------------------------------------------------------------

    protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      lastMouseDown = DateTime.Now;
    }

    protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonUp(e);
      // Example: a press at 10.0 s and a release at 10.4 s gives 0.4 s, so the click is raised; a
      // release at 11.5 s gives 1.5 s, and nothing is raised.
      if (DateTime.Now - lastMouseDown < TimeSpan.FromSeconds(1))
        LinkedItem.RaiseOnClick();
      // Resetting to MinValue means that a later release with no press recorded on this control
      // sees an elapsed time far above one second and raises no click.
      lastMouseDown = DateTime.MinValue;
    }

    DateTime lastMouseDown = DateTime.MinValue;

    // ---------------------------------------------------------------

    class IconConverter : IValueConverter
    {
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // Example: a Button stored as the item's Icon is handed on as XamlClone's result, while a
        // string or an ImageSource is handed on as is.
        if (value is FrameworkElement)
          return (value as FrameworkElement).XamlClone<FrameworkElement>();
        else
          return value;
      }
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        // The Icon binding uses the property's default mode, which is one-way, so WPF does not
        // call this method.
        throw new NotImplementedException();
      }
    }

    class ToolTipMultiConverter : IMultiValueConverter
    {
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
        // A non-null ToolTip always wins, even if it is an empty string.
        object toolTip = values[0];
        if (toolTip != null)
          return toolTip;
        else
        {
          object header = values[1];
          var headerStringFormat = values[2] as string;
          // Example: the format "Open {0}" with the header "File" gives "Open File"; a null or
          // empty format returns the header object itself, and a malformed format makes
          // string.Format throw a FormatException.
          if (!string.IsNullOrEmpty(headerStringFormat))
            return string.Format(headerStringFormat, header);
          else
            return header;
        }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
        throw new NotImplementedException();
      }
    }
  }
}
