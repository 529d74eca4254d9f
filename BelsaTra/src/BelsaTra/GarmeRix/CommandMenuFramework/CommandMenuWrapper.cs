/*
 * Attaches one CommandMenu to a host element and shows it as an overlay adorner over the part of
 * the host under the mouse. Mouse handlers pick a hit container, check it against the menu's
 * filters, set AdornedElement, and then schedule OnShow or OnHide on one shared timer. OnShow
 * places the menu, sets its target and related items, and updates the input bindings; OnHide
 * removes the overlay again. In tablet mode, each container gets a more button adorner instead,
 * which is refreshed on visibility, data context and tablet-mode changes. Subclasses override hit
 * testing, item lookup and the more-button walk; Dispose unhooks all events.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using BelsaTra.Utils;
using System.Windows.Interop;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    class CommandMenuWrapper : IDisposable
    {
        /// <summary>
        /// The host whose mouse events drive the menu; subclasses treat it as their control.
        /// </summary>
        protected FrameworkElement parent;
        CommandMenu commandMenu;
        FrameworkElement adornedElement;
        /// <summary>
        /// Set when AdornedElement changes and cleared only when OnShow attaches the overlay. While
        /// it is set, Show always goes through the timer and does not reuse the menu already
        /// showing.
        /// </summary>
        bool needRefresh;

        /// <summary>
        /// Show and Hide both run through this one timer. When the menu is already up, Show cancels
        /// the timer, which drops any pending hide.
        /// </summary>
        public TimerWrapper ShowHideTimer { get; } = new TimerWrapper(10);
        public TimerWrapper UpdateRelatedItemsTimer { get; } = new TimerWrapper(10);

        public CommandMenuWrapper(FrameworkElement parent, CommandMenu commandMenu)
        {
            this.parent = parent;
            this.commandMenu = commandMenu;
            Register();
            // The first more-button pass waits for Loaded priority, so the host has been laid out
            // and has an adorner layer.
            parent.Dispatcher.BeginInvoke(new Action(UpdateAllMoreButtons), DispatcherPriority.Loaded);
        }

        public static bool IsTabletMode => TabletUtils.IsWin10OrHigher && TabletUtils.IsWin10TabletMode;

        public CommandMenu CommandMenu => commandMenu;

        public FrameworkElement AdornedElement
        {
            get { return adornedElement; }
            set
            {
                // Switching elements removes this menu's overlay from the old element and restores
                // its more button. The new element is only recorded here; the overlay moves on the
                // next OnShow.
                if (adornedElement != value)
                {
                    if (adornedElement != null)
                    {
                        RemoveAdorners<OverlayAdorner>(adornedElement);
                        ShowMoreButton();
                    }
                    adornedElement = value;
                    needRefresh = true;
                }
            }
        }

        /// <summary>
        /// The action shown, when given, runs once the menu is placed over the adorned element.
        /// </summary>
        public void Show(Action shown = null)
        {
            // Reuses the visible menu only when it is already over the same element. Otherwise
            // OnShow runs after the menu's delay for that element.
            if (commandMenu.IsVisible && !needRefresh)
            {
                Cancel();
                shown?.Invoke();
            }
            else
                ShowHideTimer.Schedule(() => { OnShow(); if (!needRefresh) shown?.Invoke(); }, commandMenu.GetShowHideDelay(AdornedElement));
        }

        void OnShow()
        {
            var adorned = AdornedElement;
            if (adorned == null)
                return;

            // Removes any earlier overlay of this menu, so the element never carries two overlays.
            RemoveAdorners<OverlayAdorner>(adorned);
            var adornerLayer = AdornerLayer.GetAdornerLayer(adorned);
            if (adornerLayer == null)
                return;

            // Records this wrapper as the last one shown among the wrappers registered for this
            // menu.
            OverlayHelper.GetCommandMenuWrappers(commandMenu).LastVisibleWrapper = this;

            var propertiesSelector = OverlayHelper.GetPropertiesSelector(parent);
            var item = GetItemFromContainer(adorned);
            // Placement comes from the host's properties selector, asked about the hit item, when
            // one is set; otherwise it comes from the host's attached values.
            commandMenu.HorizontalAlignment = propertiesSelector?.GetHorizontalAlignment(item, adorned) ?? OverlayHelper.GetHorizontalAlignment(parent);
            commandMenu.VerticalAlignment = propertiesSelector?.GetVerticalAlignment(item, adorned) ?? OverlayHelper.GetVerticalAlignment(parent);
            commandMenu.Margin = propertiesSelector?.GetMargin(item, adorned) ?? OverlayHelper.GetMargin(parent);

            var adorner = new OverlayAdorner(adorned, commandMenu);
            // If the layer throws, the error is logged and the show is abandoned. needRefresh
            // stays set, so the next Show tries again.
            try
            {
                adornerLayer.Add(adorner);
            }
            catch (Exception e)
            {
                Logger.Instance().WriteLog(LogLevels.Error, "CommandMenuWrapper.OnShow error: " + e.Message);
                return;
            }
            // The overlay is attached even when IsOverlayVisible is false, only transparent. The
            // menu therefore still gets its target, related items and input bindings.
            adorner.Opacity = commandMenu.IsOverlayVisible ? 1 : 0;
            commandMenu.RegisteredTarget = parent;
            commandMenu.Target = adorned;
            UpdateRelatedItems();
            InputBindingsManager.UpdateInputBindings(commandMenu);

            // Once the pointer is on the overlay it has left the host, so these handlers keep the
            // menu up while the pointer is on the overlay and hide it when the pointer leaves.
            adorner.MouseEnter += (s, e) => { Show(); };
            adorner.MouseLeave += (s, e) => { Hide(); };

            needRefresh = false;

            // Hides the element's more buttons while the overlay covers it; ShowMoreButton brings
            // them back on hide or on a switch of element.
            var moreButtonAdorners = adornerLayer.GetAdorners(adorned)?.OfType<MoreButtonAdorner>().ToList() ?? new List<MoreButtonAdorner>();
            foreach (var i in moreButtonAdorners)
                i.Visibility = Visibility.Hidden;
        }

        public void Hide()
        {
            ShowHideTimer.Schedule(OnHide);
        }

        void OnHide()
        {
            // With the flyout open, the hide is dropped, not retried.
            if (commandMenu.IsSubmenuOpen)
                return;

            if (commandMenu.IsVisible)
            {
                // The menu is retargeted to the hidden state the subclass supplies. The related
                // items are replaced only if the target changes. For example, in the base class
                // the target was the adorned element and becomes null, and the related items
                // become an empty list.
                var target = GetTargetOnHide();
                if (target != commandMenu.Target)
                {
                    commandMenu.Target = target;
                    commandMenu.RelatedItems = GetRelatedItemsOnHide();
                }
                OnHidingOverride();
            }

            // The adorned element is kept after hiding; only its overlay and the input bindings
            // are removed.
            if (adornedElement == null)
                return;
            RemoveAdorners<OverlayAdorner>(adornedElement);
            ShowMoreButton();
            InputBindingsManager.ClearInputBindings();
        }

        protected virtual void OnHidingOverride()
        {
        }

        protected virtual List<object> GetRelatedItemsOnHide()
        {
            return new List<object>();
        }

        protected virtual FrameworkElement GetTargetOnHide()
        {
            return null;
        }

        void TabletModeChanged(object sender, EventArgs e)
        {
            parent.Dispatcher.BeginInvoke(new Action(UpdateAllMoreButtons), DispatcherPriority.Loaded);
        }

        public void Cancel() => ShowHideTimer.Cancel();

        public void Dispose() => Unregister();

        protected virtual void Register()
        {
            parent.MouseMove += Parent_MouseMove;
            parent.MouseLeave += Parent_MouseLeave;
            parent.MouseLeftButtonUp += Parent_MouseLeftButtonUp;
            parent.MouseRightButtonUp += Parent_MouseRightButtonUp;
            parent.IsVisibleChanged += Parent_IsVisibleChanged;
            parent.DataContextChanged += Parent_DataContextChanged;
            // TabletUtils raises a static event, so this subscription keeps the wrapper alive
            // until Dispose calls Unregister.
            TabletUtils.TabletModeChanged += TabletModeChanged;
        }

        protected virtual void Unregister()
        {
            parent.MouseMove -= Parent_MouseMove;
            parent.MouseLeave -= Parent_MouseLeave;
            parent.MouseLeftButtonUp -= Parent_MouseLeftButtonUp;
            parent.MouseRightButtonUp -= Parent_MouseRightButtonUp;
            parent.IsVisibleChanged -= Parent_IsVisibleChanged;
            parent.DataContextChanged -= Parent_DataContextChanged;
            TabletUtils.TabletModeChanged -= TabletModeChanged;
        }

        void Parent_MouseMove(object sender, MouseEventArgs e) => OnMouseMove(e);

        void Parent_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the host for an adorner, such as the overlay or a more button, is not
            // treated as leaving; the overlay's own MouseLeave handles hiding.
            if ((Mouse.DirectlyOver as FrameworkElement).FindAncestor<AdornerBase>() != null)
                return;
            Hide();
        }

        void Parent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (commandMenu.PassItem(GetHitItem(e)))
                OnMouseLeftButtonUp(e);
        }

        void Parent_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-click inside a TextBox is left to the text box.
            if ((e.OriginalSource as DependencyObject).FindAncestor<TextBox>() != null)
                return;

            var hitContainer = GetHitContainer(e);
            var hitItem = GetHitItem(e);
            // A right-click opens the flyout directly, without waiting for the hover overlay, when
            // the menu, container and item all pass.
            if (commandMenu.IsItemVisible && commandMenu.PassItemContainer(hitContainer) && commandMenu.PassItem(hitItem))
                commandMenu.ShowFlyout();
        }

        void Parent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateAllMoreButtons();
        }

        void Parent_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateAllMoreButtons();
        }

        protected void OnMouseMove(MouseEventArgs e)
        {
            // Mouse moves promoted from pen or touch carry a StylusDevice and are ignored, so the
            // overlay follows only a real mouse.
            if (e.StylusDevice != null)
                return;
            var dependencyObj = parent.InputHitTest(e.GetPosition(parent)) as DependencyObject;
            // Moving over the menu or over a more button must not retarget the overlay to whatever
            // lies beneath it.
            if (dependencyObj.FindAncestor<CommandMenu>() != null || dependencyObj.FindAncestor<MoreButton>() != null)
                return;
            ShowCommandMenu(GetHitContainer(e));
        }

        protected void OnMouseLeftButtonUp(MouseEventArgs e) => ShowCommandMenu(GetHitContainer(e));

        protected virtual FrameworkElement GetHitContainer(MouseEventArgs e) => parent;

        object GetHitItem(MouseEventArgs e) => GetItemFromContainer(GetHitContainer(e));

        protected virtual object GetItemFromContainer(FrameworkElement container) => container?.DataContext;

        internal void UpdateRelatedItems() => commandMenu.RelatedItems = GetRelatedItems();

        /// <summary>
        /// The base class gives a one-element list with the host's data context; a null data
        /// context gives a list holding null.
        /// </summary>
        protected virtual List<object> GetRelatedItems() => new List<object> { parent.DataContext };

        protected void ShowCommandMenu(FrameworkElement hitContainer)
        {
            if (hitContainer != null)
            {
                var hitItem = GetItemFromContainer(hitContainer);
                if (commandMenu.IsItemVisible && commandMenu.PassItemContainer(hitContainer) && commandMenu.PassItem(hitItem))
                {
                    // While the flyout is open, neither the target nor the overlay moves.
                    if (commandMenu.IsSubmenuOpen)
                        return;
                    AdornedElement = hitContainer;
                    Show();
                }
                else
                    Hide();
            }
            else
            {
                Hide();
            }
        }

        protected void UpdateAllMoreButtons()
        {
            // More buttons exist only in Windows 10 tablet mode. Outside it, every more button of
            // this menu on the host is removed.
            if (IsTabletMode)
                AddAllMoreButtons();
            else
                RemoveAllMoreButtons();
        }

        protected virtual void AddAllMoreButtons()
        {
            var layer = AdornerLayer.GetAdornerLayer(parent);
            UpdateMoreButton(layer, parent);
        }

        protected virtual void RemoveAllMoreButtons()
        {
            RemoveAdorners<MoreButtonAdorner>(parent);
        }

        protected void UpdateMoreButton(AdornerLayer layer, FrameworkElement container)
        {
            if (layer == null)
                return;

            var adorner = layer.GetAdorners(container)?.OfType<MoreButtonAdorner>().FirstOrDefault();
            var item = GetItemFromContainer(container);
            // An item that fails the filter gets no new button, and any existing button stays
            // attached but hidden.
            if (!commandMenu.PassItem(item))
            {
                if (adorner != null)
                    adorner.Visibility = Visibility.Hidden;
                return;
            }

            // A button is created once per container and then reused. Its placement is fixed when
            // it is created; later passes recompute only its visibility.
            if (adorner == null)
            {
                var button = new MoreButton(this);
                var propertiesSelector = MoreButtonHelper.GetPropertiesSelector(parent);
                button.HorizontalAlignment = propertiesSelector?.GetHorizontalAlignment(item, container) ?? MoreButtonHelper.GetHorizontalAlignment(parent);
                button.VerticalAlignment = propertiesSelector?.GetVerticalAlignment(item, container) ?? MoreButtonHelper.GetVerticalAlignment(parent);
                button.Margin = propertiesSelector?.GetMargin(item, container) ?? MoreButtonHelper.GetMargin(parent);

                adorner = new MoreButtonAdorner(container, button);
                layer.Add(adorner);
            }

            adorner.Visibility = IsTouchButtonVisible(container) ? Visibility.Visible : Visibility.Collapsed;
        }

        bool IsTouchButtonVisible(FrameworkElement container)
        {
            if (!commandMenu.IsTouchButtonVisible)
                return false;

            var item = GetItemFromContainer(container);
            var isVisible = MoreButtonHelper.GetPropertiesSelector(parent)?.IsVisible(item, container) ?? MoreButtonHelper.GetIsMoreButtonVisible(parent);
            if (!isVisible || !commandMenu.PassItem(item) || !commandMenu.PassItemContainer(container))
                return false;

            // The container that the visible overlay currently covers shows no button.
            if (commandMenu.IsVisible && commandMenu.FindAncestor<OverlayAdorner>()?.AdornedElement == container)
                return false;

            return true;
        }

        void ShowMoreButton()
        {
            if (!IsTabletMode)
                return;

            var adorner = AdornerLayer.GetAdornerLayer(adornedElement)?.GetAdorners(adornedElement)?.OfType<MoreButtonAdorner>().FirstOrDefault();
            if (adorner != null)
                adorner.Visibility = IsTouchButtonVisible(adornedElement) ? Visibility.Visible : Visibility.Collapsed;
        }

        protected void RemoveAdorners<T>(FrameworkElement adornedElement) where T : AdornerBase
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            if (adornerLayer != null)
            {
                var adorners = adornerLayer.GetAdorners(adornedElement);
                if (adorners == null)
                    return;
                // Only adorners belonging to this wrapper's menu are removed; adorners of other
                // menus on the same element stay.
                foreach (var i in adorners.OfType<T>().Where(a => a.CommandMenu == commandMenu))
                    adornerLayer.Remove(i);
            }
        }
    }
}
