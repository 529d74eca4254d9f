/*
 * A combo box that, once its template is applied, makes its dropdown's scroll viewer scroll by
 * pixels rather than by whole items and swallows context menu requests there.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public class SmoothScrollComboBox : ComboBox
	{
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			Popup popup = GetTemplateChild("PART_Popup") as Popup;
			if (popup != null)
			{
				ScrollViewer sv = GUIUtils.FindVisualChild<ScrollViewer>(popup.Child);
				if (sv != null)
				{
					sv.CanContentScroll = false;
					sv.ContextMenuOpening += (s, e) =>
					{
						e.Handled = true;
					};
				}
			}
		}
	}

}
