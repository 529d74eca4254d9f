/*
 * Extends Button with two dependency properties for an icon, one holding an image and one holding
 * any content, both null until set, and makes WPF look up the button's default style by its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// A button that shows an icon, as an image or as any content, beside its content.
    /// </summary>
    public class WPFButton : Button
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(WPFButton), new PropertyMetadata(null));
        public static readonly DependencyProperty IconContentProperty = DependencyProperty.Register("IconContent", typeof(object), typeof(WPFButton), new PropertyMetadata(null));

        static WPFButton()
        {
            // Points the default style key at WPFButton, so the theme style found for this type,
            // not Button's, supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WPFButton), new FrameworkPropertyMetadata(typeof(WPFButton)));
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public object IconContent
        {
            get { return GetValue(IconContentProperty); }
            set { SetValue(IconContentProperty, value); }
        }
    }
}
