using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public static class ListBoxExtension
	{
		public static VirtualizingStackPanel GetPanel(this ListBox listBox) =>
		   GUIUtils.FindVisualChild<VirtualizingStackPanel>(listBox);

		public static VirtualizingBasePanel GetVirtualizingBasePanel(this ListBox listBox) =>
		   GUIUtils.FindVisualChild<VirtualizingBasePanel>(listBox);

		/// <summary>
		/// Determines the index of first visible item in a given items control.
		/// </summary>
		/// <param name="listBox">The listbox in question.</param>
		/// <returns>Index of the first visible item or -1 if it could not be determined.</returns>
		public static int GetFirstVisibleIndex(this ListBox listBox)
		{
			// -1 for an empty list or when no panel gives an answer.
			if (listBox.Items.Count == 0) return -1;

			VirtualizingBasePanel vsp = listBox.GetVirtualizingBasePanel();
			if (vsp != null) return vsp.GetFirstVisibleIndex();

			if (VirtualizingPanel.GetScrollUnit(listBox) == ScrollUnit.Item)
			{
				VirtualizingStackPanel sp = listBox.GetPanel();
				// In item scroll units the panel offset counts items, so it is the index itself;
				// an offset of 3.0 means item 3 is first.
				if (sp != null) return (int)(sp.Orientation == Orientation.Horizontal ? sp.HorizontalOffset : sp.VerticalOffset);
			}
			else
			{
				ListBoxItem firstVisibleItem = listBox.GetVisibleItems().FirstOrDefault();
				if (firstVisibleItem != null)
					return listBox.ItemContainerGenerator.IndexFromContainer(firstVisibleItem);
			}

			return -1;
		}

		public static void SetFirstVisibleIndex(this ListBox listBox, int index)
		{
			// Returning early avoids scrolling when the index is already first.
			if (listBox.GetFirstVisibleIndex() == index) return;

			VirtualizingBasePanel vsp = listBox.GetVirtualizingBasePanel();
			if (vsp != null)
			{
				vsp.SetFirstVisibleIndex(index);
				return;
			}

			VirtualizingStackPanel sp = listBox.GetPanel();
			if (sp != null)
			{
				double offset;
				if (VirtualizingPanel.GetScrollUnit(listBox) == ScrollUnit.Item)
					offset = index;
				else
				{
					UIElement uiElement = listBox.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
					if (uiElement == null)
					{
						// A virtualised container may not exist until brought into view, so it is
						// realised and looked up again.
						sp.BringIndexIntoViewPublic(index);     // BringIndexIntoView is public in SL

						// Try to get it again
						uiElement = listBox.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
					}
					if (uiElement == null)
					{
						// An index that still has no container is ignored and the view does not
						// move.
						return;
					}

					offset = sp.GetItemOffset(uiElement);
				}

				if (sp.Orientation == Orientation.Horizontal)
					sp.SetHorizontalOffset(offset);
				else
					sp.SetVerticalOffset(offset);

				return;
			}
		}

		/// <summary>
		/// Determines the index of last visible item in a given items control.
		/// </summary>
		/// <param name="listBox">The listbox in question.</param>
		/// <returns>Index of the last visible item or -1 if it could not be determined.</returns>
		public static int GetLastVisibleIndex(this ListBox listBox)
		{
			if (listBox.Items.Count == 0) return -1;

			VirtualizingBasePanel vsp = listBox.GetVirtualizingBasePanel();
			if (vsp != null) return vsp.GetLastVisibleIndex();

			// The last panel child overlapping the viewport counts as visible, even when only
			// partly shown.
			ListBoxItem lbi = listBox.GetVisibleItems().LastOrDefault();
			if (lbi != null)
				return listBox.ItemContainerGenerator.IndexFromContainer(lbi);

			return -1;
		}

		public static IEnumerable<ListBoxItem> GetVisibleItems(this ListBox listBox)
		{
			VirtualizingPanel panel = GUIUtils.FindVisualChild<VirtualizingPanel>(listBox);
			if (panel == null)
			{
				return Enumerable.Empty<ListBoxItem>();
			}
			else
				return panel.Children.OfType<ListBoxItem>().Where(c => IsUserVisible(c, panel));
		}

		private static bool IsUserVisible(FrameworkElement element, FrameworkElement parent)
		{
			if (!element.IsVisible) return false;

			// Bounds are taken in the panel's coordinates; any overlap with the panel area counts,
			// so partly clipped items are visible, but an item that only touches an edge is not.
			Rect bounds = element.TransformToAncestor(parent).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
			Rect rect = new Rect(0.0, 0.0, parent.ActualWidth, parent.ActualHeight);
			return bounds.Left < rect.Right && bounds.Right > rect.Left && bounds.Top < rect.Bottom && bounds.Bottom > rect.Top;
		}
	}
}
