using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Adorner that hosts one element over the adorned element: the element is measured and
    /// arranged in the adorned element's size and places itself with its own alignment and margin.
    /// </summary>
    public abstract class AdornerBase : Adorner
    {
        private FrameworkElement child;

        protected AdornerBase(UIElement adornedElement, FrameworkElement child) : base(adornedElement)
        {
            // An element has one visual parent, so an adorner that still holds it lets it go.
            (VisualTreeHelper.GetParent(child) as AdornerBase)?.ReleaseChild();
            this.child = child;
            AddVisualChild(child);
        }

        /// <summary>
        /// The menu this adorner belongs to.
        /// </summary>
        public abstract CommandMenu CommandMenu { get; }

        protected override int VisualChildrenCount => child != null ? 1 : 0;

        protected override Visual GetVisualChild(int index) => child;

        protected override Size MeasureOverride(Size constraint)
        {
            child?.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child?.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// Removed from its layer, the adorner lets its element go, so the element can be shown by
        /// the next adorner.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (VisualParent == null)
                ReleaseChild();
        }

        private void ReleaseChild()
        {
            if (child == null)
                return;
            RemoveVisualChild(child);
            child = null;
        }
    }

    /// <summary>
    /// Shows the CommandMenu itself over the hovered container; the menu moves from adorner to
    /// adorner as the pointer moves.
    /// </summary>
    public class OverlayAdorner : AdornerBase
    {
        private readonly CommandMenu commandMenu;

        public OverlayAdorner(FrameworkElement adornedElement, CommandMenu commandMenu) : base(adornedElement, commandMenu)
        {
            this.commandMenu = commandMenu;
        }

        public override CommandMenu CommandMenu => commandMenu;
    }

    /// <summary>
    /// Shows the more button of one container.
    /// </summary>
    public class MoreButtonAdorner : AdornerBase
    {
        private readonly MoreButton moreButton;

        public MoreButtonAdorner(FrameworkElement adornedElement, MoreButton moreButton) : base(adornedElement, moreButton)
        {
            this.moreButton = moreButton;
        }

        public override CommandMenu CommandMenu => moreButton.CommandMenu;
    }

    /// <summary>
    /// The touch button shown on each container in tablet mode. Pressing it puts the menu on the
    /// button's container and opens the menu's flyout at the button.
    /// </summary>
    public class MoreButton : System.Windows.Controls.Button
    {
        private readonly CommandMenuWrapper wrapper;

        static MoreButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MoreButton), new FrameworkPropertyMetadata(typeof(MoreButton)));
        }

        internal MoreButton(CommandMenuWrapper wrapper)
        {
            this.wrapper = wrapper;
        }

        public CommandMenu CommandMenu => wrapper.CommandMenu;

        protected override void OnClick()
        {
            base.OnClick();
            wrapper.AdornedElement = this.FindAncestor<MoreButtonAdorner>()?.AdornedElement as FrameworkElement;
            wrapper.UpdateRelatedItems();
            // The menu moves to the button's container when the wrapper's timer shows it; the
            // flyout, part of the menu's template, opens once the menu is there.
            wrapper.Show(() => CommandMenu.ShowFlyout(this));
        }
    }
}
