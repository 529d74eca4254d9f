/*
 * A ListBoxItem that can move selection from mouse press to mouse release. With that mode on, a
 * press on an unselected item selects at once, while a press on an already selected item does
 * nothing until release, when the base press handler runs. The selected flag carries that choice
 * from press to release. childEntersInEditMode turns the mode off while a child is being edited.
 * IsMouseReallyOver is recomputed by hit testing at the real cursor position.
 */
using System;
using System.Windows.Controls;
using BelsaTra.Utils;
using System.Windows.Input;

namespace BelsaTra.GarmeRix
{
	public class WPFListBoxItem : ListBoxItem, InplaceEditManager.ListBoxItemEditableContainer
	{
		private bool temporaryDisableSelectItemOnMouseUp = false;
		private bool selectItemOnMouseUp = false;
		private bool selected = false;

		public WPFListBoxItem()
			: this(true)
		{
		}

		public WPFListBoxItem(bool selectItemOnMouseUp)
		{
			this.selectItemOnMouseUp = selectItemOnMouseUp;
		}

		public static readonly System.Windows.DependencyProperty IsMouseReallyOverProperty =
			System.Windows.DependencyProperty.Register("IsMouseReallyOver", typeof(bool), typeof(WPFListBoxItem));

		public bool IsMouseReallyOver
		{
			get { return (bool)GetValue(IsMouseReallyOverProperty); }
			set { SetValue(IsMouseReallyOverProperty, value); }
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			RefreshIsMouseReallyOver();
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			IsMouseReallyOver = false;
		}

		/// <summary>
		/// The cursor position comes from Win32 in screen coordinates and is converted with
		/// PointFromScreen. The flag is true only if the element hit belongs to this item. Any
		/// failure, such as the item not being connected to a window, leaves it false.
		/// </summary>
		internal void RefreshIsMouseReallyOver()
		{
			Win32Structures.POINT cursorClientPos = new Win32Structures.POINT();

			try
			{
				User32.GetCursorPos(out cursorClientPos);

				System.Windows.IInputElement inputElement = InputHitTest(
					PointFromScreen(new System.Windows.Point(cursorClientPos.x, cursorClientPos.y))
				);

				System.Windows.DependencyObject dobj = inputElement as System.Windows.DependencyObject;
				System.Windows.UIElement uiElement = dobj == null ? null : GUIUtils.FindVisualAncestorByType<WPFListBoxItem>(dobj);

				IsMouseReallyOver = uiElement == this;
			}
			catch (Exception)
			{
				IsMouseReallyOver = false;
			}
		}

		/// <summary>
		/// Example: pressing on an unselected item selects it and sets selected, so the release
		/// does not select it again. Pressing on a selected item skips selection, which keeps a
		/// double-click working.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (selectItemOnMouseUp && !temporaryDisableSelectItemOnMouseUp)
			{
				selected = false;

				// Double-clicking only works when the listboxitem is not selected
				if (!IsSelected)
				{
					base.OnMouseLeftButtonDown(e);
					selected = true;
				}
			}
			else
			{
				base.OnMouseLeftButtonDown(e);
			} 
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (selectItemOnMouseUp && !temporaryDisableSelectItemOnMouseUp)
			{
				if (!selected)
				{
					// Selection deferred from the press happens here, by running the base press
					// handler on release.
					base.OnMouseLeftButtonDown(e);
				}

				selected = false;
			}
			else
			{
				base.OnMouseLeftButtonUp(e);
			}
		}

		public void childEntersInEditMode(bool edit)
		{
			temporaryDisableSelectItemOnMouseUp = edit;
		}
	}
}
