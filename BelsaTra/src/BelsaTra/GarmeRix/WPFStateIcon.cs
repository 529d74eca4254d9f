/*
 * An image that takes its picture from an ImageList by state index or by percentage, and
 * recomputes it whenever any of its four properties changes. A nonzero StateAsPercentage wins and
 * picks an icon proportionally; otherwise State picks one directly, and a null State clears the
 * image. With UseSourceIfPossible set, a Source that exists after re-evaluation is kept.
 */
using System.Windows;
using System.Windows.Controls;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public class WPFStateIcon : Image
	{
		public static readonly DependencyProperty StateProperty;
		public static readonly DependencyProperty StateAsPercentageProperty;
		public static readonly DependencyProperty IconImageListProperty;
		public static readonly DependencyProperty UseSourceIfPossibleProperty;

		public int? State
		{
			get { return (int?)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); }
		}

		public int StateAsPercentage
		{
			get { return (int)GetValue(StateAsPercentageProperty); }
			set { SetValue(StateAsPercentageProperty, value); }
		}

		public ImageList IconImageList
		{
			get { return (ImageList)GetValue(IconImageListProperty); }
			set { SetValue(IconImageListProperty, value); }
		}

		public bool UseSourceIfPossible
		{
			get { return (bool)GetValue(UseSourceIfPossibleProperty); }
			set { SetValue(UseSourceIfPossibleProperty, value); }
		}

		static WPFStateIcon()
		{
			StateProperty = System.Windows.DependencyProperty.Register("State", typeof(int?), typeof(WPFStateIcon),
				new PropertyMetadata(0, OnPropertyChanged));

			StateAsPercentageProperty = System.Windows.DependencyProperty.Register("StateAsPercentage", typeof(int), typeof(WPFStateIcon),
				new PropertyMetadata(0, OnPropertyChanged));

			IconImageListProperty = System.Windows.DependencyProperty.Register("IconImageList", typeof(ImageList), typeof(WPFStateIcon),
				new PropertyMetadata(null, OnPropertyChanged));

			UseSourceIfPossibleProperty = System.Windows.DependencyProperty.Register("UseSourceIfPossible", typeof(bool), typeof(WPFStateIcon),
				new PropertyMetadata(false, OnPropertyChanged));
		}

		private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// An update runs only when the value really changes.
			if (!object.Equals(e.OldValue, e.NewValue))
				(d as WPFStateIcon)?.UpdateImageSource();
		}

		private void UpdateImageSource()
		{
			// InvalidateProperty makes WPF recompute Source from its value sources before the
			// check below looks at it.
			InvalidateProperty(SourceProperty);

			if (UseSourceIfPossible && Source != null)
				return;

			ImageList ls = IconImageList;
			if (ls != null)
			{
				int percents = StateAsPercentage;
				// Percentages are clamped to 0..99 so the index stays below IconCount: with 10
				// icons, 45 gives 45*10/100 = 4, 100 or more gives 9, and a negative value gives
				// 0.
				if (percents != 0)
				{
					if (percents < 0)
						percents = 0;
					else if (percents >= 100)
						percents = 99;
					SetCurrentValue(SourceProperty, ls.GetIcon(percents * ls.IconCount() / 100));
				}
				else
				{
					// With no ImageList set, neither branch runs and Source keeps whatever value
					// re-evaluation produced.
					SetCurrentValue(SourceProperty, State != null ? ls.GetIcon(State.Value) : null);
				}
			}
		}
	}

}
