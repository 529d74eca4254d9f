/*
 * Attached properties that react to whether a TextBlock's text fits its space. AutoTooltip turns
 * on character-ellipsis trimming and puts the full text in a tooltip only while the block is
 * narrower than its text. IsTextTrimmedWatcherEnabled instead keeps the IsTextTrimmed flag
 * current. Both follow SizeChanged and text changes, the latter through one shared property
 * descriptor, and switching either off removes the handlers it added.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace BelsaTra.GarmeRix
{
    public static class TextBlockUtils
    {
        /// <summary>
        /// The changed-callback runs only when the value actually changes, so each switch to true
        /// adds its handlers once.
        /// </summary>
        public static readonly DependencyProperty AutoTooltipProperty = DependencyProperty.RegisterAttached(
            "AutoTooltip",
            typeof(bool),
            typeof(TextBlockUtils),
            new PropertyMetadata(false, OnAutoTooltipPropertyChanged));

        /// <summary>
        /// Reports changes of a TextBlock's text, bound or set, since new text can be trimmed or
        /// fit without any change of the block's size.
        /// </summary>
        private static readonly DependencyPropertyDescriptor TextDescriptor =
            DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

        public static bool GetAutoTooltip(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoTooltipProperty);
        }

        public static void SetAutoTooltip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoTooltipProperty, value);
        }

        private static void OnAutoTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements other than TextBlock are ignored.
            if (!(d is TextBlock textBlock)) return;

            if (e.NewValue.Equals(true))
            {
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                ComputeAutoTooltip(textBlock);
                textBlock.SizeChanged += TextBlock_SizeChanged;
                TextDescriptor.AddValueChanged(textBlock, TextBlock_TextChanged);
            }
            else
            {
                // Switching off leaves the ellipsis trimming and the current tooltip in place; it
                // only stops further updates.
                textBlock.SizeChanged -= TextBlock_SizeChanged;
                TextDescriptor.RemoveValueChanged(textBlock, TextBlock_TextChanged);
            }
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            ComputeAutoTooltip(textBlock);
        }

        private static void TextBlock_TextChanged(object sender, EventArgs e)
        {
            ComputeAutoTooltip(sender as TextBlock);
        }

        /// <summary>
        /// Measures with unlimited space to get the width the whole text wants on one line and
        /// compares it with the laid-out width. With a desired width of 180 and an ActualWidth of
        /// 120 the tooltip is set; before the first layout ActualWidth is 0, so any non-empty text
        /// counts as trimmed.
        /// </summary>
        private static void ComputeAutoTooltip(TextBlock textBlock)
        {
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double desiredWidth = textBlock.DesiredSize.Width;
            bool isTextTrimmed = textBlock.ActualWidth < desiredWidth;
            if (isTextTrimmed)
            {
                // Places the tooltip at the block's top-left, moved 5 units up and left, so it
                // lies over the cut-off text.
                ToolTipService.SetPlacement(textBlock, PlacementMode.Relative);
                ToolTipService.SetPlacementTarget(textBlock, textBlock);
                ToolTipService.SetHorizontalOffset(textBlock, -5);
                ToolTipService.SetVerticalOffset(textBlock, -5);
                textBlock.ToolTip = textBlock.Text;
            }
            else
            {
                textBlock.ToolTip = null;
            }
        }

        /// <summary>
        /// Registered without metadata, so it reads false until the watcher sets it; its setter is
        /// private, and within this class only the watcher writes it.
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.RegisterAttached("IsTextTrimmed", typeof(bool), typeof(TextBlockUtils));

        public static bool GetIsTextTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTextTrimmedProperty);
        }

        private static void SetIsTextTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTextTrimmedProperty, value);
        }

        public static readonly DependencyProperty IsTextTrimmedWatcherEnabledProperty =
           DependencyProperty.RegisterAttached(
           "IsTextTrimmedWatcherEnabled",
           typeof(bool),
           typeof(TextBlockUtils),
           new PropertyMetadata(false, IsTextTrimmedWatcherEnabledChanged));

        public static bool GetIsTextTrimmedWatcherEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTextTrimmedWatcherEnabledProperty);
        }

        public static void SetIsTextTrimmedWatcherEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTextTrimmedWatcherEnabledProperty, value);
        }

        private static void IsTextTrimmedWatcherEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            if ((bool)e.NewValue)
            {
                textBlock.SizeChanged += OnTextBlock_SizeChanged;
                TextDescriptor.AddValueChanged(textBlock, OnTextBlock_TextChanged);
            }
            else
            {
                textBlock.SizeChanged -= OnTextBlock_SizeChanged;
                TextDescriptor.RemoveValueChanged(textBlock, OnTextBlock_TextChanged);
                // Switching off also resets the flag, so nothing is left reading as trimmed.
                SetIsTextTrimmed(d, false);
            }
        }

        private static void OnTextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TriggerTextRecalculation(sender as TextBlock);
        }

        private static void OnTextBlock_TextChanged(object sender, EventArgs e)
        {
            TriggerTextRecalculation(sender as TextBlock);
        }

        /// <summary>
        /// With trimming off the text cannot be cut, so the flag is cleared at once. Otherwise the
        /// check is queued on the dispatcher at Render priority instead of running inside the
        /// event.
        /// </summary>
        private static void TriggerTextRecalculation(TextBlock textBlock)
        {
            if (textBlock == null) return;

            if (textBlock.TextTrimming == TextTrimming.None)
                textBlock.SetValue(IsTextTrimmedProperty, false);
            else
            {
                textBlock.Dispatcher.BeginInvoke(
                    new Action(() => 
                    {
                        var isTextTrimmed = CalculateIsTextTrimmed(textBlock);
                        textBlock.SetValue(IsTextTrimmedProperty, isTextTrimmed);
                    }), 
                    DispatcherPriority.Render);
            }
        }

        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            // While layout is still pending, the previous flag is kept rather than computed from
            // old sizes.
            if (!textBlock.IsArrangeValid)
                return GetIsTextTrimmed(textBlock);

            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            // Lays out the text with the block's own font settings and the thread's culture.
            var formattedText = new FormattedText(
                textBlock.Text,
                System.Threading.Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground
            );

            // The text wraps at the block's width.
            formattedText.MaxTextWidth = textBlock.ActualWidth;

            // Trimmed when the wrapped text is taller than the block, or when a single word is
            // wider than the block and cannot wrap. At a width of 100, a word with a MinWidth of
            // 130 counts as trimmed, and so does text 40 units high in a block 20 high.
            return formattedText.Height > textBlock.ActualHeight || formattedText.MinWidth > formattedText.MaxTextWidth;
        }
    }
}
