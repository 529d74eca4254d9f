/*
 * A menu control that, besides its own submenu, offers an overlay: a filtered ListCollectionView
 * of OverlayButton wrappers around its CommandMenuItem entries. RefreshViews re-filters the base
 * views and that overlay, and caps limited items by their visible position. It runs on Refresh, on
 * limit changes and when the visual parent changes. The flyout opens through IsSubmenuOpen, after
 * FlyoutPlacementTarget is set to the More button or another element. When keyboard focus enters
 * the menu, it records the element its adorner decorates, and when the menu loses focus it hands
 * focus back to that element through the dispatcher.
 */
namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.ComponentModel;
    using BelsaTra.Utils;

    [TemplatePart(Name = "PART_MoreButton", Type = typeof(Control))]
    public class CommandMenu : CommandMenuItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on the first read of OverlayView and reused after that; RefreshViews treats null
        /// as nothing to refresh.
        /// </summary>
        private ListCollectionView overlayView;
        /// <summary>
        /// The list last assigned through this class's RelatedItems setter; ResetRelatedItems
        /// assigns it back.
        /// </summary>
        private List<Object> initialRelatedItems = new List<object>();
        
        /// <summary>
        /// The element decorated by the adorner that hosts this menu, captured when focus enters;
        /// OnLostFocus returns focus to it.
        /// </summary>
        private IInputElement lastFocusedElement;

        public static readonly DependencyProperty IsOverlayVisibleProperty = DependencyProperty.Register("IsOverlayVisible", typeof(Boolean), typeof(CommandMenu), new PropertyMetadata(true));
        public static readonly DependencyProperty IsMoreButtonVisibleProperty = DependencyProperty.Register("IsMoreButtonVisible", typeof(Boolean), typeof(CommandMenu), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTouchButtonVisibleProperty = DependencyProperty.Register("IsTouchButtonVisible", typeof(Boolean), typeof(CommandMenu), new PropertyMetadata(true));
        public static readonly DependencyProperty ItemsInfoStringFormatProperty = DependencyProperty.Register("ItemsInfoStringFormat", typeof(String), typeof(CommandMenu), new PropertyMetadata("{0} Items"));
        public static readonly DependencyProperty FlyoutPlacementTargetProperty = DependencyProperty.Register("FlyoutPlacementTarget", typeof(UIElement), typeof(CommandMenu), new PropertyMetadata(null));
        public static readonly DependencyProperty MultiSelectionBackgroundProperty = DependencyProperty.Register("MultiSelectionBackground", typeof(Brush), typeof(CommandMenu), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(FrameworkElement), typeof(CommandMenu));
        public static readonly DependencyProperty RegisteredTargetProperty = DependencyProperty.Register("RegisteredTarget", typeof(FrameworkElement), typeof(CommandMenu));
        /// <summary>
        /// Defaults to int.MaxValue, so limited overlay items are effectively uncapped; each change
        /// re-runs RefreshViews.
        /// </summary>
        public static readonly DependencyProperty MaxNumberOfItemsInOverlayProperty = DependencyProperty.Register("MaxNumberOfItemsInOverlay", typeof(int), typeof(CommandMenu), new PropertyMetadata(int.MaxValue, MaxNumberOfItemsInOverlayPropertyChanged));

        static CommandMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandMenu), new FrameworkPropertyMetadata(typeof(CommandMenu)));
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        internal List<Object> InitialRelatedItems
        {
            get { return initialRelatedItems; }
        }

        public override List<Object> RelatedItems
        {
            get { return base.RelatedItems; }
            // Assigning here points both the base list and the saved initial list at the same
            // reference.
            set { base.RelatedItems = initialRelatedItems = value; }
        }

        public ListCollectionView OverlayView
        {
            get
            {
                if (overlayView == null)
                {
                    // The wrappers are built once from ItemsForViews at first access; ToList takes
                    // a snapshot, and later refreshes only re-filter these same wrappers.
                    overlayView = new ListCollectionView(ItemsForViews.OfType<CommandMenuItem>().Select(m => new OverlayButton(m)).ToList())
                    {
                        Filter = o => PassOverlayItem(o as OverlayButton)
                    };
                }

                return overlayView;
            }
        }

        private bool PassOverlayItem(OverlayButton overlayButton)
        {
            CommandMenuItem item = overlayButton.LinkedItem;

            // An item shows when it has the Overlay flag and passes its related-items check; items
            // flagged OverlayWithLimit must also have a VisibleIndex below
            // MaxNumberOfItemsInOverlay. With a limit of 2 and visible items A, B, C in that
            // order, where only C is limited, C gets index 2 and is filtered out, because
            // unlimited items also use up indices.
            return item.CommandType.HasFlag(CommandTypes.Overlay) && item.PassRelatedItems() && (!item.CommandType.HasFlag(CommandTypes.OverlayWithLimit) || overlayButton.VisibleIndex < MaxNumberOfItemsInOverlay);
        }

        public Boolean IsOverlayVisible
        {
            get { return (Boolean)GetValue(IsOverlayVisibleProperty); }
            set { SetValue(IsOverlayVisibleProperty, value); }
        }

        public Boolean IsMoreButtonVisible
        {
            get { return (Boolean)GetValue(IsMoreButtonVisibleProperty); }
            set { SetValue(IsMoreButtonVisibleProperty, value); }
        }

        public Boolean IsTouchButtonVisible
        {
            get { return (Boolean)GetValue(IsTouchButtonVisibleProperty); }
            set { SetValue(IsTouchButtonVisibleProperty, value); }
        }

        public String ItemsInfoStringFormat
        {
            get { return (String)GetValue(ItemsInfoStringFormatProperty); }
            set { SetValue(ItemsInfoStringFormatProperty, value); }
        }

        public UIElement FlyoutPlacementTarget
        {
            get { return (UIElement)GetValue(FlyoutPlacementTargetProperty); }
            set { SetValue(FlyoutPlacementTargetProperty, value); }
        }

        public Brush MultiSelectionBackground
        {
            get { return (Brush)GetValue(MultiSelectionBackgroundProperty); }
            set { SetValue(MultiSelectionBackgroundProperty, value); }
        }

        public FrameworkElement Target
        {
            get { return (FrameworkElement)GetValue(TargetProperty); }
            internal set { SetValue(TargetProperty, value); }
        }

        public FrameworkElement RegisteredTarget
        {
            get { return (FrameworkElement)GetValue(RegisteredTargetProperty); }
            internal set { SetValue(RegisteredTargetProperty, value); }
        }

        public int MaxNumberOfItemsInOverlay
        {
            get { return (int)GetValue(MaxNumberOfItemsInOverlayProperty); }
            set { SetValue(MaxNumberOfItemsInOverlayProperty, value); }
        }

        private static void MaxNumberOfItemsInOverlayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CommandMenu)?.RefreshViews();
        }

        public void Refresh()
        {
            RefreshViews();
        }
        
        /// <summary>
        /// Two filter passes. First every index is reset to -1, so the first pass lets every
        /// limited item through for any limit of 0 or more. Then indices are assigned in filtered
        /// order, and the second pass drops limited items whose index reached the limit. The
        /// OverlayView notification lets bindings pick up the re-filtered view.
        /// </summary>
        internal override void RefreshViews()
        {
            base.RefreshViews();

            if (overlayView == null) return;

            // for each item, set the visible index to infinity (-1)
            foreach (OverlayButton overlayButton in overlayView.SourceCollection.OfType<OverlayButton>())
                overlayButton.VisibleIndex = -1;

            // Refresh the filter.
            overlayView.Refresh();

            // for each item, set the visible index to the position in the list. (not -1)
            int index = 0;
            foreach (OverlayButton overlayButton in overlayView.OfType<OverlayButton>())
                overlayButton.VisibleIndex = index++;

            // Refresh the filter of the OverlayView.
            overlayView.Refresh();

            // Notify a change in the OverlayView property.
            OnPropertyChanged("OverlayView");
        }

        /// <summary>
        /// Goes back through the RelatedItems setter, so the base list is set to the saved list as
        /// well.
        /// </summary>
        public void ResetRelatedItems()
        {
            RelatedItems = initialRelatedItems;
        }

        /// <summary>
        /// The base implementation supplies no delay for any target container; derived menus can
        /// override it to return one.
        /// </summary>
        protected internal virtual int? GetShowHideDelay(FrameworkElement targetContainer)
        {
            return null;
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Re-runs the view filtering whenever the menu gets a new visual parent or loses one.
            RefreshViews();
        }

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);

            // A right-click opens the flyout anchored on the template's More button; if the
            // template has no such part, the placement target is null.
            ShowFlyout(Template.FindName("PART_MoreButton", this) as UIElement);
        }
        
        /// <summary>
        /// Asks the list box item this menu adorns, if there is one, to recompute its real
        /// mouse-over state.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            (OverlayHelper.GetAdornedElement(this, null) as WPFListBoxItem)?.RefreshIsMouseReallyOver();
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            (OverlayHelper.GetAdornedElement(this, null) as WPFListBoxItem)?.RefreshIsMouseReallyOver();
        }

        protected override void OnPreviewGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Captured in the preview phase, before focus moves into the menu; null when the menu
            // is not inside an Adorner.
            lastFocusedElement = GUIUtils.FindAncestor<Adorner>(this, null)?.AdornedElement;
            base.OnPreviewGotKeyboardFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Refocusing is queued on the dispatcher, so it runs after the current focus change
            // has finished instead of inside it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lastFocusedElement?.Focus();
            }));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_MoreButton", this) is Control moreButton)
            {
                // The preview event fires before the button handles the press, so the placement
                // target is already the button by then.
                moreButton.PreviewMouseLeftButtonDown += (s, e) => FlyoutPlacementTarget = s as Control;
            }
        }

        public void ShowFlyout(UIElement placementTarget = null)
        {
            // Set before opening so the opened submenu can read the placement target; passing null
            // clears any earlier target.
            FlyoutPlacementTarget = placementTarget;
            IsSubmenuOpen = true;
        }

        public void HideFlyout()
        {
            IsSubmenuOpen = false;
        }
    }
}
