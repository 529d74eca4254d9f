/*
 * Adds drag-and-drop to a list box, both as a drag source and as a drop target, and hands every
 * decision and dropped payload to an IDragDropPlaylist. EnableDragAndDrop(bool) attaches or
 * detaches the mouse and drag handlers only when the requested state changes. A left press on a
 * draggable item records a start point, and moving past the system drag threshold starts a Copy
 * drag loop. While data is dragged over the list, DragEnter and DragOver ask the playlist which
 * kind of drop applies at the computed index. They show either an insertion-line adorner or a
 * whole-list brush adorner and keep the index in dropIndex. Drop removes both adorners and tries
 * the data formats in a fixed order, passing the first one found to the playlist together with
 * dropIndex.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public class WPFListBoxDragDropManager
	{
		// Private Member Variables
		ListBox attachedListBox;
		/// <summary>
		/// Supplies the dragged data, decides which items may be dragged and which drops are
		/// allowed and where, and receives dropped payloads.
		/// </summary>
		IDragDropPlaylist dragDropPlaylist;
		/// <summary>
		/// Pointer position relative to the attached list box at the press; later moves are
		/// measured against it to detect the drag threshold.
		/// </summary>
		protected Point startDragPoint;
		private bool isDragAndDropInProgress = false;
		private bool isEnableDragAndDrop = false;
		/// <summary>
		/// Set by a press on a draggable item and cleared when a drag starts or the button is
		/// released, so one press starts at most one drag.
		/// </summary>
		protected bool dragInited = false;
		DropPreviewAdorner adorner = null;
		/// <summary>
		/// Index stored by the last non-preview computeDropIndex call, or -1 after a general-drop
		/// DragEnter; Drop passes it unchanged to the playlist.
		/// </summary>
		private int dropIndex = -1;
		/// <summary>
		/// Brush overlay covering the whole list for general drops, kept apart from the insertion
		/// line held in adorner.
		/// </summary>
		Adorner generalAdorner = null;

		public WPFListBoxDragDropManager(ListBox attachedListBox, IDragDropPlaylist dragDropPlaylist)
		{
			this.attachedListBox = attachedListBox;
			this.dragDropPlaylist = dragDropPlaylist;
		}

		/// <summary>
		/// True from the moment the pointer passes the drag threshold until the drag ends.
		/// </summary>
		public bool IsDragAndDropInProgress()
		{
			return isDragAndDropInProgress;
		}

		public void EnableDragAndDrop(bool enable)
		{
			// Handlers are attached or removed only when the flag really changes, so repeated
			// calls with the same value never subscribe twice.
			if (isEnableDragAndDrop != enable)
			{
				isEnableDragAndDrop = enable;
				if (isEnableDragAndDrop)
					EnableDragAndDrop();
				else
					DisableDragAndDrop();
			}
		}

		private void EnableDragAndDrop()
		{
			attachedListBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
			attachedListBox.PreviewMouseMove += new MouseEventHandler(OnPreviewMouseMove);
			attachedListBox.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
			attachedListBox.AllowDrop = true;
			attachedListBox.DragEnter += new DragEventHandler(listBox_DragEnter);
			attachedListBox.DragOver += new DragEventHandler(listBox_DragOver);
			attachedListBox.DragLeave += new DragEventHandler(listBox_DragLeave);
			attachedListBox.Drop += new DragEventHandler(listBox_Drop);
			attachedListBox.PreviewDragEnter += new DragEventHandler(listBox_PreviewDragEnter);
		}

		private void DisableDragAndDrop()
		{
			// Removing a newly built delegate works because delegates compare equal when their
			// target and method match.
			attachedListBox.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
			attachedListBox.PreviewMouseMove -= new MouseEventHandler(OnPreviewMouseMove);
			attachedListBox.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
			attachedListBox.AllowDrop = false;
			attachedListBox.DragEnter -= new DragEventHandler(listBox_DragEnter);
			attachedListBox.DragOver -= new DragEventHandler(listBox_DragOver);
			attachedListBox.DragLeave -= new DragEventHandler(listBox_DragLeave);
			attachedListBox.Drop -= new DragEventHandler(listBox_Drop);
			attachedListBox.PreviewDragEnter -= new DragEventHandler(listBox_PreviewDragEnter);
		}

		/// <summary>
		/// Climbs the logical tree out of Inline text elements, which have no visual parent, then
		/// returns the nearest WPFListBoxItem visual ancestor or null.
		/// </summary>
		private WPFListBoxItem getListboxItem(RoutedEventArgs e)
		{
			DependencyObject originalSrc = (DependencyObject)e.OriginalSource;

			while (originalSrc != null && originalSrc is Inline && !(originalSrc is Visual))
			{
				originalSrc = LogicalTreeHelper.GetParent(originalSrc);
			}
			return (GUIUtils.FindVisualAncestorByType<WPFListBoxItem>(originalSrc));
		}

		/// <summary>
		/// Uses the same climb as getListboxItem, maps the container to its index and lets the
		/// playlist decide whether that item is draggable; no item under the event, or a sender
		/// that is not a ListBox, gives false.
		/// </summary>
		private bool EventWasOnItem(object sender, RoutedEventArgs e)
		{
			ListBox lb = sender as ListBox;

			// find the original source of the event
			DependencyObject originalSrc = (DependencyObject)e.OriginalSource;

			// deal with the case where the original source is Inline (inline text is not really of type of Visual)
			while (originalSrc != null && originalSrc is Inline && !(originalSrc is Visual))
			{
				originalSrc = LogicalTreeHelper.GetParent(originalSrc);
			}

			// find out if the innermost list box item was at the event
			WPFListBoxItem lbi = GUIUtils.FindVisualAncestorByType<WPFListBoxItem>(originalSrc);

			if (lb != null && lbi != null)
			{
				// IndexFromContainer yields -1 for a container this list did not generate, and
				// isDraggableItem then receives -1.
				int index = lb.ItemContainerGenerator.IndexFromContainer(lbi);
				return dragDropPlaylist.isDraggableItem(index);
			}

			return false;
		}

		/// <summary>
		/// Tags the playlist's payload with the sending element under GenUtils.DragSourceFormat,
		/// which Drop reads back to tell whether the drop came from the same list box. DoDragDrop
		/// returns only when the drag ends, and a null payload starts no drag.
		/// </summary>
		protected void doDrag(object sender, MouseEventArgs e)
		{
			FrameworkElement feSource = sender as FrameworkElement;
			DataObject dataObject = dragDropPlaylist.getDraggedDataObject();
			if (dataObject != null)
			{
				dataObject.SetData(GenUtils.DragSourceFormat, feSource);

				DragDrop.DoDragDrop(feSource, dataObject, DragDropEffects.Copy);
				e.Handled = true;
			}
		}

		protected void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (EventWasOnItem(sender, e))
			{
				startDragPoint = e.GetPosition(attachedListBox);
				dragInited = true;

				isDragAndDropInProgress = false;

				// Focus is moved into the list box only if it is not already within it.
				if (!attachedListBox.IsKeyboardFocusWithin)
					attachedListBox.Focus();
			}
		}

		protected void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// A move with no earlier press on a draggable item, or one no longer over such an
				// item, never starts a drag.
				if (dragInited == false || !EventWasOnItem(sender, e)) return;

				Point currentPoint = e.GetPosition(attachedListBox);
				Vector dist = startDragPoint - currentPoint;

				// Passing the threshold on either axis alone is enough: with a 4-pixel threshold,
				// a 5-pixel horizontal move starts the drag even with no vertical motion.
				if (Math.Abs(dist.X) > SystemParameters.MinimumHorizontalDragDistance ||
						Math.Abs(dist.Y) > SystemParameters.MinimumVerticalDragDistance)
				{
					// dragInited is cleared first so that moves arriving after DoDragDrop returns
					// cannot start a second drag from the same press.
					dragInited = false;
					isDragAndDropInProgress = true;
					doDrag(sender, e);
					// The drag loop takes the button release, so the end of the drag is marked here.
					isDragAndDropInProgress = false;
				}
			}
		}

		protected void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			dragInited = false;
			isDragAndDropInProgress = false;
		}

		/// <summary>
		/// Takes the item under the pointer, or else the last item's container, and returns its
		/// index, plus one when the pointer is below the item's vertical midpoint; over item 3 in
		/// its lower half the result is 4. With preview false it also moves the insertion line to
		/// that item's top or bottom edge and stores the index in the dropIndex field, and with
		/// preview true it only returns the index.
		/// </summary>
		private int computeDropIndex(ListBox listBox, DragEventArgs e, bool preview)
		{
			int dropIndex = -1;
			WPFListBoxItem dropElement = getListboxItem(e);

			if (dropElement == null)
			{
				if (listBox.Items.Count > 0)
				{
					// ContainerFromIndex gives null when that container has not been generated,
					// and the else branch below then handles the drop.
					dropElement = listBox.ItemContainerGenerator.ContainerFromIndex(listBox.Items.Count - 1) as WPFListBoxItem;
				}
			}

			if (dropElement != null)
			{
				dropIndex = listBox.ItemContainerGenerator.IndexFromContainer(dropElement);

				Point dropElementRelativePoint = e.GetPosition(listBox);

				// The item's midpoint, translated into list-box coordinates, is the line that
				// separates dropping before the item from dropping after it.
				Point localPoint = dropElement.TranslatePoint(new Point(5, dropElement.RenderSize.Height / 2), listBox);

				double offsetForAdorner = 0;
				if (dropElementRelativePoint.Y > localPoint.Y)
				{
					offsetForAdorner = dropElement.RenderSize.Height;
					dropIndex++;
				}
				if (!preview)
				{
					if (this.adorner != null)
						this.adorner.TopOffset = dropElement.TranslatePoint(new Point(5, offsetForAdorner), listBox).Y;
					this.dropIndex = dropIndex;
				}
			}
			else
			{
				// With no item to measure, because the list is empty or the last container is
				// missing, the drop goes to the end (index equals the item count) and the line
				// sits at the list's top.
				dropIndex = listBox.Items.Count;
				if (!preview)
				{
					if (this.adorner != null)
						this.adorner.TopOffset = listBox.TranslatePoint(new Point(5, 0), listBox).Y;
					this.dropIndex = dropIndex;	
				}
			}
			return dropIndex;
		}

		/// <summary>
		/// Replaces any earlier insertion adorner with a new one; its position is set afterwards by
		/// computeDropIndex.
		/// </summary>
		private void addAdorner(ListBox listBox, DragEventArgs e)
		{
			removeAdorner(listBox);
			WPFListBoxItem item = getListboxItem(e);
			adorner = new DropPreviewAdorner(listBox, item == null ? (UIElement)listBox : item);
			AdornerLayer layer = AdornerLayer.GetAdornerLayer(listBox);
			layer.Add(adorner);
		}

		private void removeAdorner(ListBox listBox)
		{
			if (adorner != null)
			{
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(listBox);
				layer.Remove(adorner);
			}

			adorner = null;
		}

		protected SolidColorBrush getGeneralAdornerBrush()
		{
			return GUIUtils.GetResource("RS_Brush_DnD_ToLocal", null) as SolidColorBrush;
		}

		protected Rect GetChildRectangle(FrameworkElement element)
		{
			return new Rect(new Point(0, 0), new Size(element.RenderSize.Width, element.RenderSize.Height));
		}

		/// <summary>
		/// Covers the whole list box rectangle with the brush found under the resource key, marking
		/// a drop that is not tied to an index.
		/// </summary>
		private void addGeneralAdorner(ListBox listBox, DragEventArgs e)
		{
			removeGeneralAdorner(listBox);
			generalAdorner = new BrushAdorner(listBox, getGeneralAdornerBrush(), GetChildRectangle(listBox));
			AdornerLayer layer = AdornerLayer.GetAdornerLayer(listBox);
			layer.Add(generalAdorner);
		}

		private void removeGeneralAdorner(ListBox listBox)
		{
			if (generalAdorner != null)
			{
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(listBox);
				layer.Remove(generalAdorner);
			}
			generalAdorner = null;
		}

		/// <summary>
		/// Rejects disallowed data in the tunnelling phase; marking it handled means the bubbling
		/// DragEnter handler does not run, so no adorner appears.
		/// </summary>
		private void listBox_PreviewDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data != null && dragDropPlaylist != null)
			{
				if (!dragDropPlaylist.isDropAllowed(e.Data))
				{
					e.Effects = DragDropEffects.None;
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// A general drop shows the whole-list overlay and resets dropIndex to -1, an at-index drop
		/// shows the insertion line and stores the index, and NoDrop shows nothing and sets the
		/// effect to None.
		/// </summary>
		private void listBox_DragEnter(object sender, DragEventArgs e)
		{
			DragDropPlaylistType ret = DragDropPlaylistType.NoDrop;
			ListBox listBox = sender as ListBox;

			if (dragDropPlaylist != null)
			{
				// compute drop type for preview
				int data_index = computeDropIndex(listBox, e, true);
				ret = dragDropPlaylist.isDropEnabled(e.Data, data_index);
			}

			switch (ret)
			{
				case DragDropPlaylistType.GeneralDrop:
					addGeneralAdorner(listBox, e);
					dropIndex = -1;
					break;
				case DragDropPlaylistType.AtIndexDrop:
					addAdorner(listBox, e);
					// compute drop index
					computeDropIndex(listBox, e, false);
					break;
			}

			e.Effects = (ret == DragDropPlaylistType.NoDrop) ? DragDropEffects.None : DragDropEffects.Copy;
		}

		/// <summary>
		/// Re-asks the playlist on every move and, except for general drops (NoDrop included),
		/// refreshes the stored index and line position; adorners are only added in DragEnter and
		/// removed in DragLeave and Drop.
		/// </summary>
		private void listBox_DragOver(object sender, DragEventArgs e)
		{
			DragDropPlaylistType ret = DragDropPlaylistType.NoDrop;
			ListBox listBox = sender as ListBox;

			if (dragDropPlaylist != null)
			{
				// compute drop type for preview
				int data_index = computeDropIndex(listBox, e, true);
				ret = dragDropPlaylist.isDropEnabled(e.Data, data_index);
			}

			// compute drop index
			if (ret != DragDropPlaylistType.GeneralDrop)
				computeDropIndex(sender as ListBox, e, false);

			e.Effects = (ret == DragDropPlaylistType.NoDrop) ? DragDropEffects.None : DragDropEffects.Copy;
		}

		private void listBox_DragLeave(object sender, DragEventArgs e)
		{
			removeAdorner(sender as ListBox);
			removeGeneralAdorner(sender as ListBox);
		}

		private void listBox_Drop(object sender, DragEventArgs e)
		{																		   
			if (!attachedListBox.IsKeyboardFocusWithin)
				attachedListBox.Focus();

			removeAdorner(sender as ListBox);
			removeGeneralAdorner(sender as ListBox);

			ListBox sourceListBox = GenUtils.GetDragSource<ListBox>(e.Data);
			// The source tag that doDrag set lets the playlist tell a drop from within this list
			// apart from one that came from elsewhere.
			bool fromSameListBox = sourceListBox == sender;

			// drop file paths
			string[] files = GenUtils.GetDragMOPFilePaths(e.Data);

			// Formats are tried in this order: application file paths, cached files, plain file
			// paths, playlists, search links. Only the first format found is delivered.
			if (files != null)
			{
				if (dragDropPlaylist != null) dragDropPlaylist.doFilesDropOnListBox(files, dropIndex, fromSameListBox);
			}
			else
			{
				// drop cached files
				string[] cachedFiles = GenUtils.getDragMOPCachedFiles(e.Data);

				if (cachedFiles != null)
				{
					if (dragDropPlaylist != null) dragDropPlaylist.doFilesDropOnListBox(cachedFiles, dropIndex, fromSameListBox);
				}
				else
				{
					files = GenUtils.GetDragFilePaths(e.Data);

					if (files != null)
					{
						if (dragDropPlaylist != null) dragDropPlaylist.doFilesDropOnListBox(files, dropIndex, fromSameListBox);
					}
					else
					{
						// playlists
						string[] playlists = GenUtils.getDragMOPPlaylists(e.Data);
						if (playlists != null)
						{
							if (dragDropPlaylist != null) dragDropPlaylist.onPlaylistsDropOnListBox(playlists, dropIndex, fromSameListBox);
						}
						else
						{
							// drop search links
							MemoryStream msdata = GenUtils.GetDragSearchLinks(e.Data);
							if (msdata != null)
							{
								if (dragDropPlaylist != null)
								{
									// The stream is read from its current position into a byte
									// array, and it is disposed whether or not a playlist is
									// attached.
									byte[] ba = new byte[msdata.Length];
									msdata.Read(ba, 0, (int)msdata.Length);

									dragDropPlaylist.doSearchLinksDropOnListBox(ba, dropIndex, fromSameListBox);
								}
								msdata.Dispose();
							}
						}
					}
				}
			}
		}
	}
}
