/*
 * A stack panel that, in its two non-default modes, lets the first child take the length left
 * after all later children. Measuring runs from the last child back to the first, each child
 * getting what the later ones have not taken, so the first child is measured last against the
 * remainder. Arranging then sizes the first child along the stacking direction and lays the rest
 * after it. FirstChildFill always gives the first child the leftover length, while
 * FirstChildFillWithOverflow keeps its desired length unless the panel does not fit, and only then
 * shrinks it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix
{
	public class WPFStackPanel : StackPanel
	{
		public enum Modes
		{
			Default,
			FirstChildFill,
			FirstChildFillWithOverflow
		};

		public Modes Mode
		{
			get { return (Modes)GetValue(ModeProperty); }
			set { SetValue(ModeProperty, value); }
		}

		public static readonly DependencyProperty ModeProperty =
			DependencyProperty.Register("Mode", typeof(Modes), typeof(WPFStackPanel));

		/// <summary>
		/// The names fit the horizontal case: there accumulatedLength sums widths and maxLength
		/// holds the tallest height, while in vertical mode maxLength sums heights and
		/// accumulatedLength holds the widest width.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			if (Children.Count == 0 || Mode == Modes.Default)
				return base.MeasureOverride(constraint);

			double accumulatedLength = 0, maxLength = 0;
			bool orientation = (Orientation == System.Windows.Controls.Orientation.Horizontal);

			foreach (UIElement child in Children.OfType<UIElement>().Reverse())
			{
				if (orientation)
				{
					// With width 300 and later children 80 and 70 wide, the first child is
					// measured against 150.
					child.Measure(new Size(Math.Max(0, constraint.Width - accumulatedLength), constraint.Height));
					accumulatedLength += child.DesiredSize.Width;
					maxLength = Math.Max(maxLength, child.DesiredSize.Height);
				}
				else
				{
					child.Measure(new Size(constraint.Width, Math.Max(0, constraint.Height - maxLength)));
					accumulatedLength = Math.Max(accumulatedLength, child.DesiredSize.Width);
					maxLength += child.DesiredSize.Height;
				}
			}
			Size size = new Size(accumulatedLength, maxLength);
			return size;
		}
		protected override Size ArrangeOverride(Size arrangeSize)
		{
			if (Children.Count == 0 || Mode == Modes.Default)
				return base.ArrangeOverride(arrangeSize);

			var orientation = (Orientation == System.Windows.Controls.Orientation.Horizontal);
			if (orientation)
				return ArrangeOverrideH(arrangeSize);
			return ArrangeOverrideV(arrangeSize);
		}

		private Size ArrangeOverrideH(Size arrangeSize)
		{
			double arrangeWidth = arrangeSize.Width, 
				desiredWidth = DesiredSize.Width;

			UIElement fe = Children[0];

			// offsetWidth is the total width the later children asked for; a desired width of 300
			// with a first child of 120 gives 180.
			double offsetWidth = desiredWidth - fe.DesiredSize.Width;

			double firstChildWidth;
			// With those numbers and arrangeWidth 250 the first child gets 70, and in
			// FirstChildFill with arrangeWidth 400 it gets 220.
			if (DesiredSize.Width > arrangeWidth || Mode == Modes.FirstChildFill)
				firstChildWidth = Math.Max(0, arrangeWidth - offsetWidth);
			else
				firstChildWidth = fe.DesiredSize.Width;

			fe.Arrange(new Rect(0, 0, firstChildWidth, arrangeSize.Height));

			// Later children start right after the first child, but never so far right that their
			// total no longer fits in arrangeWidth.
			double current = Math.Min(firstChildWidth, arrangeWidth - offsetWidth);

			for (var i = 1; i < Children.Count; ++i)
			{
				var child = Children[i];
				if (child == null)
					continue;

				Rect bounds = new Rect(current, 0, child.DesiredSize.Width, arrangeSize.Height);
				// A child that would start inside the first child's span is trimmed on the left
				// and moved to its edge. With arrangeWidth 100 and children of 100 and 80, current
				// starts at -80, so the first child gets 0, the next is cut to 20, and the last
				// ends exactly at 100.
				if (bounds.X < firstChildWidth)
				{
					bounds.Width = Math.Max(0, bounds.Width - (firstChildWidth - bounds.X));
					bounds.X = firstChildWidth;
				}
				current += child.DesiredSize.Width;
				child.Arrange(bounds);
			}

			return arrangeSize;
		}

		/// <summary>
		/// Follows the same steps as ArrangeOverrideH along the vertical axis, giving each child
		/// the full arranged width.
		/// </summary>
		private Size ArrangeOverrideV(Size arrangeSize)
		{
			double arrangeHeight = arrangeSize.Height, 
				desiredHeight = DesiredSize.Height;

			UIElement fe = Children[0];

			double offsetHeight = desiredHeight - fe.DesiredSize.Height;

			double firstChildHeight;
			if (DesiredSize.Height > arrangeHeight || Mode == Modes.FirstChildFill)
				firstChildHeight = Math.Max(0, arrangeHeight - offsetHeight);
			else
				firstChildHeight = fe.DesiredSize.Height;


			fe.Arrange(new Rect(0, 0, arrangeSize.Width, firstChildHeight));

			double current = Math.Min(firstChildHeight, arrangeHeight - offsetHeight);

			for (var i = 1; i < Children.Count; ++i)
			{
				var child = Children[i];
				if (child == null)
					continue;

				Rect bounds = new Rect(0, current, arrangeSize.Width, child.DesiredSize.Height);
				if (bounds.Y < firstChildHeight)
				{
					bounds.Height = Math.Max(0, bounds.Height - (firstChildHeight - bounds.Y));
					bounds.Y = firstChildHeight;
				}
				current += child.DesiredSize.Height;
				child.Arrange(bounds);
			}

			return arrangeSize;
		}
	}
}
