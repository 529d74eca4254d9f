/*
 * Restricts a text box to non-negative whole numbers. Typed text must parse as an int, while
 * pasted or dropped text must parse as an int above zero; rejected pastes are cancelled and
 * rejected drags are refused.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BelsaTra.GarmeRix
{

	public class WPFNumberTextBox : WPFTextBox
	{
		static WPFNumberTextBox()
		{
			EventManager.RegisterClassHandler(typeof(WPFNumberTextBox), DataObject.PastingEvent, new DataObjectPastingEventHandler((sender, e) =>
			{
				if (!IsDataValid(e.DataObject))
				{
					// Invalid pasted data cancels the paste, so nothing is inserted and a selection
					// stays as it is.
					e.CancelCommand();
				}
			}));
		}

		protected override void OnDrop(DragEventArgs e)
		{
			e.Handled = !IsDataValid(e.Data);
			base.OnDrop(e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			if (!IsDataValid(e.Data))
			{
				e.Handled = true;
				e.Effects = DragDropEffects.None;
			}
			base.OnDragOver(e);
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			e.Handled = !IsNumber(e.Text);
			base.OnPreviewTextInput(e);
		}

		/// <summary>
		/// Null data, blank text, non-numeric text, and values such as "0" or "-3" all fail; only a
		/// single int greater than zero passes.
		/// </summary>
		private static bool IsDataValid(IDataObject data)
		{
			bool ret = false;
			if (data != null)
			{
				String value = data.GetData(DataFormats.Text) as String;
				if (!String.IsNullOrWhiteSpace(value))
				{
					int intValue = -1;
					if (int.TryParse(value, out intValue))
					{
						return intValue > 0;
					}
					else
					{
						return false;
					}
				}
			}
			return ret;
		}

		private bool IsNumber(String text)
		{
			int value = -1;
			if (int.TryParse(text, out value))
			{
				if (value >= 0)
				{
					// A typed 0 is accepted only when the current text parses as a positive number
					// and is not fully selected, so 5 can become 50, but 0 is refused in an empty
					// box or when it would replace all of the text.
					if (value == 0)
					{
						int oldValue = -1;
						if (int.TryParse(Text, out oldValue))
						{
							if (!SelectedText.Equals(Text) && oldValue > 0)
								return true;
						}
						return false;
					}
					return true;
				}
			}
			return false;
		}
	}

}
