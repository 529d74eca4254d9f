/*
 * Attached properties that give a Slider its own tooltip, shown once the mouse rests on it and
 * refreshed as the value changes. Setting AutoToolTipStringFormat builds a TextBlock bound to
 * Value and stores it as AutoToolTipContent. The content callback then creates a ToolTip whose
 * DataContext is the slider, so that binding reads the slider's value, and keeps it in a private
 * attached property. Mouse and value handlers on the slider open, close and refresh that tooltip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace BelsaTra.GarmeRix
{
    public class SliderExtensions
    {
        /// <summary>
        /// Holds the tooltip this class creates for each slider; its accessors are private, so only
        /// this class reads or replaces it.
        /// </summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.RegisterAttached("ToolTip", typeof(ToolTip), typeof(SliderExtensions), new PropertyMetadata(default(ToolTip)));

        private static ToolTip GetToolTip(DependencyObject obj) => (ToolTip)obj.GetValue(ToolTipProperty);

        private static void SetToolTip(DependencyObject obj, ToolTip value) => obj.SetValue(ToolTipProperty, value);

        /// <summary>
        /// Inherits, so content set on a container flows down to sliders inside it; the callback
        /// ignores elements that are not sliders.
        /// </summary>
        public static readonly DependencyProperty AutoToolTipContentProperty =
            DependencyProperty.RegisterAttached("AutoToolTipContent", typeof(Object), typeof(SliderExtensions), new FrameworkPropertyMetadata(default(Object), FrameworkPropertyMetadataOptions.Inherits, AutoToolTipContentChanged));

        public static object GetAutoToolTipContent(DependencyObject obj) => obj.GetValue(AutoToolTipContentProperty);

        public static void SetAutoToolTipContent(DependencyObject obj, object value) => obj.SetValue(AutoToolTipContentProperty, value);

        private static void AutoToolTipContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Slider slider)) return;
            // Clearing the content drops the tooltip reference but leaves the handlers attached;
            // they find no tooltip and do nothing.
            if (e.NewValue == null)
            {
                SetToolTip(d, null);
            }
            else
            {                
                // The tooltip is created on the first non-null content, and again after the
                // content was cleared; its handlers are attached once per slider.
                if (GetToolTip(d) == null) InitializeToolTip(slider);

                var tt = GetToolTip(d);
                tt.Content = e.NewValue;
            }
        }

        public static readonly DependencyProperty AutoToolTipStringFormatProperty =
           DependencyProperty.RegisterAttached("AutoToolTipStringFormat", typeof(string), typeof(SliderExtensions), new PropertyMetadata(null, AutoToolTipStringFormatChanged));

        public static string GetAutoToolTipStringFormat(DependencyObject obj) => (string)obj.GetValue(AutoToolTipStringFormatProperty);

        public static void SetAutoToolTipStringFormat(DependencyObject obj, string value) => obj.SetValue(AutoToolTipStringFormatProperty, value);

        /// <summary>
        /// Each format change builds a new TextBlock and stores it as content. With the format
        /// "{0:F1}" and a Value of 3.14159 the text reads 3.1; a null format shows the value
        /// unformatted.
        /// </summary>
        private static void AutoToolTipStringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = new TextBlock();
            textBlock.SetBinding(TextBlock.TextProperty, new Binding("Value") { StringFormat = e.NewValue as string });

            SetAutoToolTipContent(d, textBlock);
        }

        private static void InitializeToolTip(Slider slider)
        {                               
            // Placement is copied from the slider's ToolTipService setting only when the tooltip
            // is created; a later change to that setting is not picked up.
            var toolTip = new ToolTip
            {
                DataContext = slider,
                PlacementTarget = slider,
                Placement = ToolTipService.GetPlacement(slider)
            };

            SetToolTip(slider, toolTip);
            // Turns off the slider's built-in value tooltip so only this one appears.
            slider.AutoToolTipPlacement = AutoToolTipPlacement.None;
            // Handlers left from a tooltip that cleared content dropped are taken off first, so
            // each is attached once.
            slider.MouseEnter -= Slider_MouseEnter;
            slider.MouseLeave -= Slider_MouseLeave;
            slider.ValueChanged -= Slider_ValueChanged;
            slider.MouseEnter += Slider_MouseEnter;
            slider.MouseLeave += Slider_MouseLeave;
            slider.ValueChanged += Slider_ValueChanged;
        }

        /// <summary>
        /// After the wait the handler checks IsMouseOver again, so a pointer that left within 500
        /// ms opens nothing.
        /// </summary>
        private static async void Slider_MouseEnter(object sender, MouseEventArgs e)
        {
            //adding 500 ms show delay
            await System.Threading.Tasks.Task.Delay(500);
            Slider slider = sender as Slider;
            if (!slider.IsMouseOver) return;

            var tt = GetToolTip(slider);
            if (tt != null)
            {
                tt.Content = GetAutoToolTipContent(slider);
                tt.IsOpen = true;
            }
        }

        /// <summary>
        /// Closes the tooltip at once, whether or not the delayed open has happened yet.
        /// </summary>
        private static void Slider_MouseLeave(object sender, MouseEventArgs e)
        {
            var tt = GetToolTip(sender as Slider);
            if (tt != null) tt.IsOpen = false;
        }

        private static void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {            
            var slider = sender as Slider;
            var tt = GetToolTip(slider);
            if (tt != null)
            {
                tt.Content = null; // fixes problems with display if tt was open in the moment of changing the value
                tt.Content = GetAutoToolTipContent(slider);
            }
        }

    }


}
