/*
 * A list view whose item containers are WPFListViewBaseItem instances carrying a hit-tested hover
 * flag. It swallows double clicks that do not land inside an item and passes layout passes through
 * ProfileHelper.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public class WPFListViewBaseItem : ListViewItem
	{
		public bool IsMouseReallyOver
		{
			get { return (bool)GetValue(IsMouseReallyOverProperty); }
			set { SetValue(IsMouseReallyOverProperty, value); }
		}
		public static readonly DependencyProperty IsMouseReallyOverProperty =
			DependencyProperty.Register("IsMouseReallyOver", typeof(bool), typeof(WPFListViewBaseItem));

		/// <summary>
		/// Hover is confirmed by hit-testing the real cursor position and checking that the
		/// innermost list item there is this one, so an item covered by another list item does not
		/// count.
		/// </summary>
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
		{
			Win32Structures.POINT pt;
			User32.GetCursorPos(out pt);

			IInputElement hit = this.InputHitTest(PointFromScreen(new Point(pt.x, pt.y)));
			DependencyObject dobj = hit as DependencyObject;
			UIElement uie = (dobj == null) ? null : GUIUtils.FindVisualAncestorByType<WPFListViewBaseItem>(dobj);
			IsMouseReallyOver = (uie == this);
		}

		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			IsMouseReallyOver = false;
		}
	}

	public class WPFListViewBase : ListView
	{
		public WPFListViewBase()
		{
			PreviewMouseDoubleClick += new MouseButtonEventHandler(RSListViewBase_PreviewMouseDoubleClick);
		}
		void RSListViewBase_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			MouseEventHandlerHelper(e);
		}

		/// <summary>
		/// Walks up from the original source to the nearest Control; unless that Control is a
		/// ListViewItem, the event is marked handled, so a double click on a header or scrollbar
		/// reaches no later handler.
		/// </summary>
		public static void MouseEventHandlerHelper(RoutedEventArgs e)
		{
			Control c = GUIUtils.FindAncestor<Control>(e.OriginalSource as DependencyObject, null);
			if (!(c is ListViewItem))
				e.Handled = true;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new WPFListViewBaseItem();
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			// The base layout result is returned unchanged; ProfileHelper.Profile receives a label
			// and this control along with the work.
			return ProfileHelper.Profile<Size>("MeasureOverride", this, () => base.MeasureOverride(availableSize));
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			return ProfileHelper.Profile<Size>("ArrangeOverride", this, () => base.ArrangeOverride(arrangeBounds));
		}
	}

}
