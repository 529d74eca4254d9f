/*
 * A user control that wraps an inner textBox and exposes Text, IsModified, GrayText and GrayStyle
 * dependency properties. Changes to the last three are pushed into the inner box through change
 * callbacks. It implements UIEditableElement by returning itself, which lets in-place editing code
 * find it in a list item's visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using BelsaTra.Utils;

namespace InplaceEditManager
{
    public partial class InplaceTagsTextBox : UserControl, UIEditableElement
    {
        public InplaceTagsTextBox()
        {
            // Construction runs inside an HpcHelperNET scope that is disposed when the block ends.
            // InitializeComponent must come first, because Initialize uses the textBox field it
            // creates.
            using (new HpcHelperNET("InplaceTagsTextBox.ctor"))
            {
                InitializeComponent();
                Initialize();
            }
        }

        /// <summary>
        /// Binds the inner box's style properties to resources named by styleNormal and
        /// styleModified. A resource reference follows later changes to those resources. The field
        /// initializers have already run before the constructor body, so the keys are set here.
        /// Normal and grayed styles share one key.
        /// </summary>
        public void Initialize()
        {
            textBox.SetResourceReference(BelsaTra.GarmeRix.WPFInfoTextBox.NormalTextBoxStyleProperty, styleNormal);
            textBox.SetResourceReference(BelsaTra.GarmeRix.WPFInfoTextBox.AlarmingStateNormalTextBoxStyleProperty, styleModified);
            textBox.SetResourceReference(BelsaTra.GarmeRix.WPFInfoTextBox.GrayedTextBoxStyleProperty, styleNormal);
        }

        // Using a DependencyProperty as the backing store for Text. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(InplaceTagsTextBox), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// IsModified defaults to false. Every change is mirrored into the inner box's
        /// AlarmingState.
        /// </summary>
        public static readonly DependencyProperty IsModifiedProperty = DependencyProperty.Register("IsModified", typeof(bool), typeof(InplaceTagsTextBox), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsModifiedPropertyChanged)));

        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            set { SetValue(IsModifiedProperty, value); }
        }

        private static void OnIsModifiedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InplaceTagsTextBox ctrl_obj = d as InplaceTagsTextBox;
            // The new value is read back through the property, which equals e.NewValue at this
            // point.
            ctrl_obj.textBox.AlarmingState = ctrl_obj.IsModified;
        }

        /// <summary>
        /// Resource keys; a subclass can change them before Initialize runs again.
        /// </summary>
        protected string styleNormal = "Style_ItemDisplayTextBox";
        protected string styleModified = "Style_ItemDisplayTextBox_Modified";

        /// <summary>
        /// Defaults to an empty string, and each change is copied to the inner box's GrayedText.
        /// </summary>
        public static readonly DependencyProperty GrayTextProperty = DependencyProperty.Register("GrayText", typeof(string), typeof(InplaceTagsTextBox), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnGrayTextPropertyChanged)));

        public string GrayText
        {
            get { return (string)GetValue(GrayTextProperty); }
            set { SetValue(GrayTextProperty, value); }
        }

        private static void OnGrayTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InplaceTagsTextBox ctrl_obj = d as InplaceTagsTextBox;
            ctrl_obj.textBox.GrayedText = ctrl_obj.GrayText;
        }


        /// <summary>
        /// Defaults to null; the callback copies each new style to GrayedTextBoxStyle. This
        /// overrides the resource reference Initialize set for GrayedTextBoxStyleProperty.
        /// </summary>
        public static readonly DependencyProperty GrayStyleProperty = DependencyProperty.Register("GrayStyle", typeof(Style), typeof(InplaceTagsTextBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnGrayStylePropertyChanged)));

        public Style GrayStyle
        {
            get { return (Style)GetValue(GrayStyleProperty); }
            set { SetValue(GrayStyleProperty, value); }
        }

        private static void OnGrayStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InplaceTagsTextBox ctrl_obj = d as InplaceTagsTextBox;
            ctrl_obj.textBox.GrayedTextBoxStyle = ctrl_obj.GrayStyle;
        }


        #region UIEditableElement
        /// <summary>
        /// Explicit implementation, so it is callable only through a UIEditableElement reference.
        /// </summary>
        UIElement UIEditableElement.getEditableElement()
        {
            return this;
        }
         #endregion
    }
}
