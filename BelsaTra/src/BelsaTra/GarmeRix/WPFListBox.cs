/*
 * A ListBox that creates WPFListBoxItem containers configured by SelectItemsOnMouseUp, swallows
 * double-clicks that do not land on an item, and clears hover state and adorners from each
 * container as it is prepared for an item. Scrolling behaviour is stored through ListBoxBehaviors
 * rather than in this control's own property. Drag and drop runs through a manager created by
 * SetIDragDropPlaylist; the field is null until then, so EnableDragAndDrop and
 * IsDragAndDropInProgress need that call first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using BelsaTra.Utils;
using System.Windows.Media;

namespace BelsaTra.GarmeRix
{
	public class WPFListBox : ListBox
	{
		#region DependencyProperties

		public static readonly DependencyProperty SizeOfListItemProperty =
			DependencyProperty.Register("SizeOfListItem", typeof(ESizeOfListItem), typeof(WPFListBox),
			new FrameworkPropertyMetadata(ESizeOfListItem.TwoLine,
						FrameworkPropertyMetadataOptions.AffectsRender
				));

		/// <summary>
		/// Read only when a container is created, so changing it later affects only containers made
		/// afterwards.
		/// </summary>
		public static readonly DependencyProperty SelectItemsOnMouseUpProperty =
			DependencyProperty.RegisterAttached("SelectItemsOnMouseUp", typeof(bool), typeof(WPFListBox),
					new PropertyMetadata(false)

				);

		public static readonly DependencyProperty ScrollBehaviorProperty =
			DependencyProperty.Register("ScrollBehavior", typeof(ListBoxBehaviors.Autoscroll), typeof(WPFListBox),
					new UIPropertyMetadata(ListBoxBehaviors.Autoscroll.None, OnScrollBehaviorPropertyChanged));


		#endregion DependencyProperties

		#region CLR properties

		public ESizeOfListItem SizeOfListItem
		{
			get { return (ESizeOfListItem)GetValue(SizeOfListItemProperty); }
			set { SetValue(SizeOfListItemProperty, value); }
		}

		public bool SelectItemsOnMouseUp
		{
			get { return (bool)GetValue(SelectItemsOnMouseUpProperty); }
			set { SetValue(SelectItemsOnMouseUpProperty, value); }
		}

		/// <summary>
		/// The getter reads the value kept by ListBoxBehaviors, which the change callback keeps in
		/// step with ScrollBehaviorProperty.
		/// </summary>
		public ListBoxBehaviors.Autoscroll ScrollBehavior
		{
			get {
				return ListBoxBehaviors.GetAutoscroll(this);
			}

			set {
				ListBoxBehaviors.SetAutoscroll(this, value);
			}
		}


		private static void OnScrollBehaviorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ListBoxBehaviors.SetAutoscroll(d as WPFListBox, (ListBoxBehaviors.Autoscroll)e.NewValue);
		}

		#endregion CLR properties

		//--------------------------------------------------------------------------

		protected WPFListBoxDragDropManager dragDropListBoxManager = null;

		public WPFListBox()
		{
			PreviewMouseDoubleClick += new MouseButtonEventHandler(RSListBox_PreviewMouseDoubleClick);
		}

		private void RSListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			MouseEventHandlerHelper(e);
		}

		/// <summary>
		/// Text elements such as Inline are not visuals, so the walk climbs the logical tree to a
		/// visual before searching for a ListBoxItem ancestor. A double-click that hits no item,
		/// for example on empty space below the last row, is marked handled and goes no further.
		/// </summary>
		public static void MouseEventHandlerHelper(RoutedEventArgs e)
		{
			DependencyObject obj = (DependencyObject)e.OriginalSource;
			while (obj != null && obj is Inline && !(obj is Visual))
			{
				obj = LogicalTreeHelper.GetParent(obj);
			}

			ListBoxItem item = GUIUtils.FindVisualAncestorByType<ListBoxItem>(obj);

			if (item != null)
				return;

			e.Handled = true;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new WPFListBoxItem(SelectItemsOnMouseUp);
		}

		/// <summary>
		/// Sums ActualHeight of the first count containers; unrealized ones add nothing, e.g.
		/// heights 20 and 20 with the third not generated give 40 for count 3. The empty Invoke at
		/// Loaded priority first lets pending higher-priority work, including layout, run so the
		/// heights are current.
		/// </summary>
		public double computeSizeOfItems(int count)
		{
			double size = 0;

			for (int i = 0; i < count; ++i)
			{
				ListBoxItem lbi = ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
				if (lbi != null)
				{
					lbi.Dispatcher.Invoke(
						DispatcherPriority.Loaded,
						new Action(delegate() { })
						);
					size += lbi.ActualHeight;
				}
			}

			return size;
		}

		public void scrollToTop()
		{
			ListBoxHelper.ScrollToTop(this);
		}

		public void scrollToBottom()
		{
			ListBoxHelper.ScrollToBottom(this);
		}

		public void EnableDragAndDrop(bool enable)
		{
			dragDropListBoxManager.EnableDragAndDrop(enable);
		}

		public bool IsDragAndDropInProgress()
		{
			return dragDropListBoxManager.IsDragAndDropInProgress();
		}

		/// <summary>
		/// Each call replaces the manager with a new one for this list, with drag and drop enabled;
		/// the previous manager's drag and drop is switched off first.
		/// </summary>
		public void SetIDragDropPlaylist(IDragDropPlaylist dragDropPlaylist)
		{
			// The old manager is switched off before being dropped so two managers never act on
			// the same list.
			dragDropListBoxManager?.EnableDragAndDrop(false);
			dragDropListBoxManager = new WPFListBoxDragDropManager(this, dragDropPlaylist);

			dragDropListBoxManager.EnableDragAndDrop(true); 
		}

		/// <summary>
		/// Containers can be reused for other items, so hover state and leftover adorners from the
		/// previous item are cleared.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			WPFListBoxItem elementAsWPFListBoxItem;
			if ((elementAsWPFListBoxItem = element as WPFListBoxItem) != null)
			{
				// IsMouseReallyOver is used to show "hover" in case of a disconnected mouse but we need to reset it
				elementAsWPFListBoxItem.IsMouseReallyOver = false;

				// adorners (e.g. WPF's focus adorner) may remain on this ListBoxItem, so remove them
				AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(elementAsWPFListBoxItem);
				if (adornerLayer != null)
				{
					// GetAdorners returns null when the element has none, hence the empty array.
					Adorner[] theAdorners = adornerLayer.GetAdorners(elementAsWPFListBoxItem) ?? new Adorner[] { };

					foreach (Adorner theAdorner in theAdorners)
						adornerLayer.Remove(theAdorner);
				}
			}
		}
	}
}
