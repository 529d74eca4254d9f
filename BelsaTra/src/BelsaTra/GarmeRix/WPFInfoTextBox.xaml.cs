/*
 * A user control that layers a text box for input, a grayed text box used as a placeholder, a
 * label that can cover the typed text, and a clear button. Each TextChanged of textBoxNormal
 * copies the text into NormalText and updates the read-only HasText, whose callback, together with
 * the focus handlers, decides which of the grayed box, the label and the real text is shown. While
 * the label covers the text, the text is painted in the background colour; the real brush is kept
 * in foregroundOfNormalTextBox until focus returns. The style properties are pushed onto the inner
 * parts by their callbacks, and AlarmingState picks which of the two normal styles textBoxNormal
 * wears.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Media;
using System.Windows.Input;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public partial class WPFInfoTextBox : UserControl
	{
		#region DependencyProperties

		/// <summary>
		/// Written from textBoxNormal_TextChanged on every text change, so it always follows what
		/// the user types.
		/// </summary>
		public static readonly DependencyProperty NormalTextProperty =
			DependencyProperty.Register("NormalText", typeof(string), typeof(WPFInfoTextBox),
				new PropertyMetadata(string.Empty)
				);

		public static readonly DependencyProperty GrayedTextProperty =
			DependencyProperty.Register("GrayedText", typeof(string), typeof(WPFInfoTextBox),
				new PropertyMetadata(string.Empty)
				);

		public static readonly DependencyProperty ClearButtonTooltipProperty =
			DependencyProperty.Register("ClearButtonTooltip", typeof(string), typeof(WPFInfoTextBox),
				new PropertyMetadata(string.Empty)
				);

		/// <summary>
		/// The callback applies only non-null styles, so setting this back to null leaves the
		/// previous style on textBoxGrayed.
		/// </summary>
		public static readonly DependencyProperty GrayedTextBoxStyleProperty =
			DependencyProperty.Register("GrayedTextBoxStyle", typeof(Style), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(null, OnGrayedTextBoxStylePropertyChanged)
				);

		/// <summary>
		/// Applied immediately only while AlarmingState is false; otherwise it is stored and picked
		/// up when AlarmingState changes back.
		/// </summary>
		public static readonly DependencyProperty NormalTextBoxStyleProperty =
			DependencyProperty.Register("NormalTextBoxStyle", typeof(Style), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(null, OnNormalTextBoxStylePropertyChanged)
				);

		/// <summary>
		/// The counterpart of NormalTextBoxStyle: applied immediately only while AlarmingState is
		/// true.
		/// </summary>
		public static readonly DependencyProperty AlarmingStateNormalTextBoxStyleProperty =
			DependencyProperty.Register("AlarmingStateNormalTextBoxStyle", typeof(Style), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(null, OnAlarmingStateNormalTextBoxStylePropertyChanged)
				);

		public static readonly DependencyProperty XButtonStyleProperty =
			DependencyProperty.Register("XButtonStyle", typeof(Style), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(null, OnXButtonStylePropertyChanged)
				);


		/// <summary>
		/// Only this class can set HasText, through the key, and it does so only from
		/// textBoxNormal_TextChanged.
		/// </summary>
		private static readonly DependencyPropertyKey HasTextPropertyKey =
			DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(WPFInfoTextBox),
					new PropertyMetadata(false, OnHasTextPropertyChanged)
				);

		public static readonly DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;


		public static readonly DependencyProperty HasXButtonProperty =
			DependencyProperty.Register("HasXButton", typeof(bool), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(false, OnHasXButtonPropertyChanged)
				);

		public static readonly DependencyProperty AlarmingStateProperty =
			DependencyProperty.Register("AlarmingState", typeof(bool), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(false, OnAlarmingStatePropertyChanged)
				);

		/// <summary>
		/// Read by buttonClear_Click to decide whether focus moves into textBoxNormal after
		/// clearing.
		/// </summary>
		public static readonly DependencyProperty FocusTextBoxWhenClearProperty =
			DependencyProperty.Register("FocusTextBoxWhenClear", typeof(bool), typeof(WPFInfoTextBox),
				new FrameworkPropertyMetadata(false)
				);

		#endregion DependencyProperties

		#region CLR properties

		public string NormalText
		{
			get { return (string)GetValue(NormalTextProperty); }
			set { SetValue(NormalTextProperty, value); }
		}

		public string GrayedText
		{
			get { return (string)GetValue(GrayedTextProperty); }
			set { SetValue(GrayedTextProperty, value); }
		}

		public string ClearButtonTooltip
		{
			get { return (string)GetValue(ClearButtonTooltipProperty); }
			set { SetValue(ClearButtonTooltipProperty, value); }
		}

		public Style GrayedTextBoxStyle
		{
			get { return (Style)GetValue(GrayedTextBoxStyleProperty); }
			set { SetValue(GrayedTextBoxStyleProperty, value); }
		}

		private static void OnGrayedTextBoxStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;
			Style value = e.NewValue as Style;

			if (value != null)
				me.textBoxGrayed.Style = value;
		}

		public Style NormalTextBoxStyle
		{
			get { return (Style)GetValue(NormalTextBoxStyleProperty); }
			set { SetValue(NormalTextBoxStyleProperty, value); }
		}

		private static void OnNormalTextBoxStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;
			Style value = e.NewValue as Style;

			if (value != null && !me.AlarmingState)
				me.textBoxNormal.Style = value;
		}

		public Style AlarmingStateNormalTextBoxStyle
		{
			get { return (Style)GetValue(AlarmingStateNormalTextBoxStyleProperty); }
			set { SetValue(AlarmingStateNormalTextBoxStyleProperty, value); }
		}

		private static void OnAlarmingStateNormalTextBoxStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;
			Style value = e.NewValue as Style;

			if (value != null && me.AlarmingState)
				me.textBoxNormal.Style = value;
		}

		public Style XButtonStyle
		{
			get { return (Style)GetValue(XButtonStyleProperty); }
			set { SetValue(XButtonStyleProperty, value); }
		}

		private static void OnXButtonStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;
			Style value = e.NewValue as Style;

			if (value != null)
				me.buttonClear.Style = value;
		}

		public bool HasText
		{
			get { return (bool)GetValue(HasTextProperty); }
		}

		/// <summary>
		/// When text appears, the placeholder is hidden and, if unfocused with display content, the
		/// text is covered. When text disappears while focus is elsewhere, either the placeholder
		/// or the label is shown. When text disappears while textBoxNormal has focus, nothing
		/// changes here; the focus handlers take over.
		/// </summary>
		private static void OnHasTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;

			if ((bool)e.NewValue)
			{
				me.textBoxGrayed.Visibility = Visibility.Hidden;		// when I set HasText in e.g. TextChanged event of textBoxNormal, the textBoxGrayed remains visible - therefore I hide it here

				// With overlay content and no focus, the text is hidden by painting it in the
				// background colour; the old brush is kept so focus can restore it, and a brush
				// already kept from an earlier hiding is not overwritten.
				if (!me.textBoxNormal.IsKeyboardFocused && me.labelDisplayContent.Content != null)
				{
					if (me.foregroundOfNormalTextBox == null)
						me.foregroundOfNormalTextBox = me.textBoxNormal.Foreground;
					me.textBoxNormal.Foreground = me.textBoxNormal.Background;

					me.labelDisplayContent.Visibility = Visibility.Visible;
				}
			}
			else if (!me.textBoxNormal.IsKeyboardFocused)
			{
				// This is pure magic - I call this function from {textBoxNormal_GotKeyboardFocus,textBoxNormal_LostKeyboardFocus} and (!)
				// sometimes e.g. I go to another MainWindow (by clicking on MainWindow in Taskbar) and the textBoxGrayed is visible(!)!
				// (I know this function should only be a EventHandler but I have no better idea how to solve this problem...)
				if (string.IsNullOrEmpty(me.textBoxGrayed.Text))
				{
					// Without placeholder text, the label takes the empty box; for example,
					// GrayedText empty and DisplayContent set shows the label over an empty field.
					me.textBoxGrayed.Visibility = Visibility.Hidden;

					me.labelDisplayContent.Visibility = Visibility.Visible;
				}
				else
				{
					me.textBoxGrayed.Visibility = Visibility.Visible;

					me.labelDisplayContent.Visibility = Visibility.Hidden;
				}
			}
		}

		public bool HasXButton
		{
			get { return (bool)GetValue(HasXButtonProperty); }
			set { SetValue(HasXButtonProperty, value); }
		}

		private static void OnHasXButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;

			if (!(bool)e.NewValue)
				me.buttonClear.Visibility = Visibility.Collapsed;
			else
				me.buttonClear.Visibility = Visibility.Visible;
		}

		public bool AlarmingState
		{
			get { return (bool)GetValue(AlarmingStateProperty); }
			set { SetValue(AlarmingStateProperty, value); }
		}

		/// <summary>
		/// AlarmingState already holds the new value here. Unlike the style callbacks above, this
		/// assigns the chosen style even when it is null.
		/// </summary>
		private static void OnAlarmingStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			WPFInfoTextBox me = d as WPFInfoTextBox;
			me.textBoxNormal.Style = me.AlarmingState ? me.AlarmingStateNormalTextBoxStyle : me.NormalTextBoxStyle;
		}

		public bool FocusTextBoxWhenClear
		{
			get { return (bool)GetValue(FocusTextBoxWhenClearProperty); }
			set { SetValue(FocusTextBoxWhenClearProperty, value); }
		}

		public WPFTextBox TextBoxNormal
		{
			get { return textBoxNormal; }
		}

		public WPFTextBox TextBoxGrayed
		{
			get { return textBoxGrayed; }
		}

		public WPFButton ButtonClear
		{
			get { return buttonClear; }
		}

		/// <summary>
		/// Not a dependency property; the content lives only on the label. Non-null content is what
		/// enables covering the typed text when focus leaves.
		/// </summary>
		public object DisplayContent
		{
			get { return labelDisplayContent.Content; }
			set { labelDisplayContent.Content = value; }
		}

		#endregion CLR properties

		//------------------------------------------------------------------------------

		private bool canSelect = false;
		/// <summary>
		/// Holds the real foreground while the text is hidden by the background colour; null means
		/// the text is not hidden.
		/// </summary>
		private Brush foregroundOfNormalTextBox = null;

		public WPFInfoTextBox()
		{
			using (new HpcHelperNET("WPFInfoTextBox.ctor"))
			{
				InitializeComponent();
			}
		}

		private void textBoxNormal_TextChanged(object sender, TextChangedEventArgs e)
		{
			// HasText is set only when the emptiness actually flips, e.g. typing "a" then "ab"
			// sets it once.
			bool has_text = textBoxNormal.Text.Length > 0;
			if (has_text != HasText)
			{
				SetValue(HasTextPropertyKey, has_text);
			}

			// the next line is needed when the same string gets assigned to NormalText after more modifications to the textbox content (the caret goes to the begging - that is not desired) - I do not know why...
			int caret_index = textBoxNormal.CaretIndex;
			NormalText = textBoxNormal.Text;
			textBoxNormal.CaretIndex = caret_index;
		}

		/// <summary>
		/// A focus from the keyboard selects everything at once; a focus caused by a left-button
		/// press defers SelectAll to PreviewMouseLeftButtonUp through canSelect.
		/// </summary>
		private void textBoxNormal_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (textBoxNormal.Text.Length > 0)
			{
				if (Mouse.LeftButton != MouseButtonState.Pressed)
					textBoxNormal.SelectAll();
				else
					canSelect = true;
			}

			textBoxGrayed.Visibility = Visibility.Hidden;
			labelDisplayContent.Visibility = Visibility.Hidden;

			// Undoes the hiding done in LostKeyboardFocus or the HasText callback; clearing the
			// field lets the next hiding save a fresh brush.
			if (foregroundOfNormalTextBox != null)
			{
				textBoxNormal.Foreground = foregroundOfNormalTextBox;
				foregroundOfNormalTextBox = null;
			}
		}

		/// <summary>
		/// An empty box shows the placeholder; a box with text and display content hides its text
		/// behind the label instead.
		/// </summary>
		private void textBoxNormal_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (!HasText)
			{
				textBoxGrayed.Visibility = Visibility.Visible;
			}
			else if (labelDisplayContent.Content != null)
			{
				// The field was cleared when focus arrived, so the brush saved here is the real
				// one.
				foregroundOfNormalTextBox = textBoxNormal.Foreground;
				textBoxNormal.Foreground = textBoxNormal.Background;

				labelDisplayContent.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Performs the SelectAll deferred by GotKeyboardFocus, once, then clears the flag so later
		/// clicks place the caret normally.
		/// </summary>
		private void textBoxNormal_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (canSelect)
			{
				textBoxNormal.SelectAll();
				textBoxNormal.ReleaseMouseCapture();

				canSelect = false;
			}
		}

		/// <summary>
		/// Setting Text to empty raises TextChanged, which in turn drops HasText and updates
		/// NormalText.
		/// </summary>
		private void buttonClear_Click(object sender, RoutedEventArgs e)
		{
			if (textBoxNormal.Text.Length > 0)
				textBoxNormal.Text = String.Empty;
			if (FocusTextBoxWhenClear)
				textBoxNormal.Focus();
		}

		/// <summary>
		/// If the press turned into a drag selection, that selection is kept instead of being
		/// replaced by SelectAll on button release.
		/// </summary>
		private void textBoxNormal_SelectionChanged(object sender, RoutedEventArgs e)
		{
			if (textBoxNormal.SelectionLength != 0)
			{
				// do not try to select text in ..PreviewMouseLeftButtonUp
				canSelect = false;
			}
		}

		/// <summary>
		/// Reports the focus of the inner textBoxNormal, not of the user control itself.
		/// </summary>
		public bool IsKeyboardFocused()
		{
			return textBoxNormal.IsKeyboardFocused;
		}
	}
}
