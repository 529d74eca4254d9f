using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
    /// <summary>
    /// Shows one of its child Items at a time. StateSelector picks the index from RelatedItems, and
    /// that child's display properties are bound onto this item. StateIndex -1 means no state.
    /// </summary>
    [ContentProperty("Items")]
    public class CommandMenuItemMultiStates : CommandMenuItem
    {
        static CommandMenuItemMultiStates()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandMenuItemMultiStates), new FrameworkPropertyMetadata(typeof(CommandMenuItemMultiStates)));
        }

        public int StateIndex { get; private set; } = -1;
        public IStateSelector StateSelector { get; set; }

        /// <summary>
        /// States are not exposed as children or views, so they never appear as nested entries.
        /// </summary>
        protected internal override IEnumerable<CommandMenuItem> Children { get { yield break; } }

        /// <summary>
        /// An index outside 0..Items.Count-1 yields null, so link, unlink, click and command all do
        /// nothing.
        /// </summary>
        CommandMenuItem CurrentStateItem => StateIndex >= 0 && StateIndex < Items.Count ? Items[StateIndex] as CommandMenuItem : null;
        protected override IList ItemsForViews { get => new ArrayList(); }

        /// <summary>
        /// Any change of related items re-evaluates the state.
        /// </summary>
        public override List<object> RelatedItems
        {
            get { return base.RelatedItems; }
            set
            {
                // The states get them too, for their filters and command parameters.
                foreach (CommandMenuItem state in Items.OfType<CommandMenuItem>())
                    state.RelatedItems = value;
                base.RelatedItems = value;
                UpdateState();
            }
        }

        /// <summary>
        /// With no state selected the item never passes. Otherwise both its own check and the
        /// current state's check must pass.
        /// </summary>
        protected internal override bool PassRelatedItems() =>
            StateIndex >= 0 && base.PassRelatedItems() && CurrentStateItem.PassRelatedItems();

        internal override void RefreshViews()
        {
            base.RefreshViews();
            UpdateState();
        }

        void UpdateState()
        {
            var oldStateIndex = StateIndex;
            var newStateIndex = StateSelector?.GetStateIndex(RelatedItems) ?? -1;
            // Unlink must run before StateIndex changes because it reads CurrentStateItem for the
            // old state. The parent is refreshed because the set of entries it shows may change,
            // and the input bindings are rebuilt for the new gesture.
            if (newStateIndex != oldStateIndex)
            {
                UnlinkCurrentStateItem();
                StateIndex = newStateIndex;
                LinkCurrentStateItem();

                (Parent as CommandMenuItem)?.RefreshViews();
                InputBindingsManager.UpdateInputBindings(CommandMenu);
            }
        }

        void UnlinkCurrentStateItem()
        {
            var currentStateItem = CurrentStateItem;
            if (currentStateItem == null)
                return;
            BindingOperations.ClearBinding(this, IconProperty);
            BindingOperations.ClearBinding(this, HeaderProperty);
            BindingOperations.ClearBinding(this, InputGestureTextProperty);
            BindingOperations.ClearBinding(this, CommandTypeProperty);
            BindingOperations.ClearBinding(this, AdditionalStuffProperty);
            BindingOperations.ClearBinding(this, InfoProperty);
            BindingOperations.ClearBinding(this, GroupProperty);
            BindingOperations.ClearBinding(this, ItemFilterProperty);
            BindingOperations.ClearBinding(this, IconTemplateSelectorProperty);
            BindingOperations.ClearBinding(this, HelpSectionProperty);
            BindingOperations.ClearBinding(this, CommandParameterProperty);
            // Removes from the menu the key binding whose gesture display string matches, so the
            // old state's shortcut is dropped.
            if (!string.IsNullOrEmpty(currentStateItem.InputGestureText) && CommandMenu != null)
            {
                var keyGesture = KeyGestureHelper.GetKeyGesture(currentStateItem.InputGestureText);
                var inputBinding = CommandMenu.InputBindings.OfType<InputBinding>()
                    .FirstOrDefault(i => string.Equals(keyGesture?.DisplayString, (i.Gesture as KeyGesture)?.DisplayString));
                if (inputBinding != null)
                    CommandMenu.InputBindings.Remove(inputBinding);
            }
        }

        void LinkCurrentStateItem()
        {
            var currentStateItem = CurrentStateItem;
            if (currentStateItem == null)
                return;
            // The bindings take their values from the current state item, so later changes to that
            // state show up on this item.
            this.SetBinding(IconProperty,                    new Binding(nameof(Icon))                  { Source = currentStateItem });
            this.SetBinding(HeaderProperty,                  new Binding(nameof(Header))                { Source = currentStateItem });
            this.SetBinding(InputGestureTextProperty,        new Binding(nameof(InputGestureText))      { Source = currentStateItem });
            this.SetBinding(CommandTypeProperty,             new Binding(nameof(CommandType))           { Source = currentStateItem });
            this.SetBinding(AdditionalStuffProperty,         new Binding(nameof(AdditionalStuff))       { Source = currentStateItem });
            this.SetBinding(InfoProperty,                    new Binding(nameof(Info))                  { Source = currentStateItem });
            this.SetBinding(GroupProperty,                   new Binding(nameof(Group))                 { Source = currentStateItem });
            this.SetBinding(IconTemplateSelectorProperty,    new Binding(nameof(IconTemplateSelector))  { Source = currentStateItem });
            this.SetBinding(HelpSectionProperty,             new Binding(nameof(HelpSection))           { Source = currentStateItem });
            this.SetBinding(CommandParameterProperty,        new Binding(nameof(CommandParameter))      { Source = currentStateItem });
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) => OnClick();

        /// <summary>
        /// A click is forwarded to the current state; with no state it does nothing.
        /// </summary>
        protected override void OnClick()
        {
            CurrentStateItem?.RaiseOnClick();
        }

        internal override ICommand GetCommand() => CurrentStateItem?.GetCommand();
    }

    /// <summary>
    /// Differs from CommandMenuItem only by its own default style key.
    /// </summary>
    public class CommandMenuItem_OnlyShortcut: CommandMenuItem
    {
        static CommandMenuItem_OnlyShortcut()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommandMenuItem_OnlyShortcut), new FrameworkPropertyMetadata(typeof(CommandMenuItem_OnlyShortcut)));
        }
    }

    /// <summary>
    /// How a command appears besides its entry in the flyout. OverlayWithLimit includes Overlay:
    /// such a button counts against CommandMenu.MaxNumberOfItemsInOverlay.
    /// </summary>
    [Flags]
    public enum CommandTypes
    {
        None = 0,
        Overlay = 1,
        OverlayWithLimit = Overlay | 2
    }

    /// <summary>
    /// Picks the state of a CommandMenuItemMultiStates for the related items; -1 for none. The
    /// program provides it.
    /// </summary>
    public interface IStateSelector
    {
        int GetStateIndex(List<object> relatedItems);
    }

    /// <summary>
    /// One command of a CommandMenu. It acts on RelatedItems, the data items the menu is shown for,
    /// which it hands on to its child items. Its flyout lists only the child items whose filter
    /// passes their related items.
    /// </summary>
    public class CommandMenuItem : MenuItem, INotifyPropertyChanged
    {
        public static readonly DependencyProperty CommandTypeProperty = DependencyProperty.Register("CommandType", typeof(CommandTypes), typeof(CommandMenuItem), new PropertyMetadata(CommandTypes.None));
        public static readonly DependencyProperty AdditionalStuffProperty = DependencyProperty.Register("AdditionalStuff", typeof(object), typeof(CommandMenuItem), new PropertyMetadata(null));
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register("Info", typeof(object), typeof(CommandMenuItem), new PropertyMetadata(null));
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(object), typeof(CommandMenuItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ItemFilterProperty = DependencyProperty.Register("ItemFilter", typeof(IItemFilter), typeof(CommandMenuItem), new PropertyMetadata(null));
        public static readonly DependencyProperty IconTemplateSelectorProperty = DependencyProperty.Register("IconTemplateSelector", typeof(DataTemplateSelector), typeof(CommandMenuItem), new PropertyMetadata(null));
        public static readonly DependencyProperty HelpSectionProperty = DependencyProperty.Register("HelpSection", typeof(string), typeof(CommandMenuItem), new PropertyMetadata(null));

        private List<object> relatedItems = new List<object>();
        private List<CommandMenuItem> directItems = new List<CommandMenuItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public CommandTypes CommandType
        {
            get { return (CommandTypes)GetValue(CommandTypeProperty); }
            set { SetValue(CommandTypeProperty, value); }
        }

        public object AdditionalStuff
        {
            get { return GetValue(AdditionalStuffProperty); }
            set { SetValue(AdditionalStuffProperty, value); }
        }

        public object Info
        {
            get { return GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        public object Group
        {
            get { return GetValue(GroupProperty); }
            set { SetValue(GroupProperty, value); }
        }

        public IItemFilter ItemFilter
        {
            get { return (IItemFilter)GetValue(ItemFilterProperty); }
            set { SetValue(ItemFilterProperty, value); }
        }

        public DataTemplateSelector IconTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(IconTemplateSelectorProperty); }
            set { SetValue(IconTemplateSelectorProperty, value); }
        }

        public string HelpSection
        {
            get { return (string)GetValue(HelpSectionProperty); }
            set { SetValue(HelpSectionProperty, value); }
        }

        /// <summary>
        /// Setting the list hands it to every child item and refilters the views.
        /// </summary>
        public virtual List<object> RelatedItems
        {
            get { return relatedItems; }
            set
            {
                relatedItems = value;
                foreach (CommandMenuItem child in Children)
                    child.RelatedItems = value;
                RefreshViews();
                OnPropertyChanged(nameof(RelatedItems));
            }
        }

        /// <summary>
        /// The owning menu: the nearest CommandMenu up the logical parents, this item included.
        /// </summary>
        public CommandMenu CommandMenu
        {
            get
            {
                DependencyObject d = this;
                while (d != null && !(d is CommandMenu))
                    d = LogicalTreeHelper.GetParent(d);
                return d as CommandMenu;
            }
        }

        /// <summary>
        /// The child command items, those the flyout filters out included.
        /// </summary>
        protected internal virtual IEnumerable<CommandMenuItem> Children
        {
            get { return ItemsForViews.OfType<CommandMenuItem>(); }
        }

        /// <summary>
        /// The items the views are built from, none of them filtered out: the bound source, or the
        /// items given directly. Those are this item's logical children, but an ItemsControl has
        /// none while the filter hides all its items; then the list read last stands in, less the
        /// items taken out since.
        /// </summary>
        protected virtual IList ItemsForViews
        {
            get
            {
                if (ItemsSource != null)
                    return ItemsSource.Cast<object>().ToList();
                if (HasItems)
                    directItems = LogicalTreeHelper.GetChildren(this).OfType<CommandMenuItem>().ToList();
                else
                    directItems = directItems.Where(i => LogicalTreeHelper.GetParent(i) == this).ToList();
                return directItems;
            }
        }

        internal bool IsItemVisible
        {
            get { return Visibility == Visibility.Visible; }
        }

        /// <summary>
        /// The filter's verdict on the related items; true without a filter.
        /// </summary>
        protected internal virtual bool PassRelatedItems()
        {
            return ItemFilter?.PassRelatedItems(RelatedItems) ?? true;
        }

        /// <summary>
        /// The filter's verdict on one data item; true without a filter.
        /// </summary>
        internal bool PassItem(object item)
        {
            return ItemFilter?.PassItem(item) ?? true;
        }

        /// <summary>
        /// Containers are not filtered; any container there is passes.
        /// </summary>
        internal bool PassItemContainer(FrameworkElement container)
        {
            return container != null;
        }

        /// <summary>
        /// The flyout shows only the child items that pass their related items; the children then
        /// refresh their own flyouts. Items that are no child items, such as the states of a
        /// CommandMenuItemMultiStates, are never filtered out.
        /// </summary>
        internal virtual void RefreshViews()
        {
            HashSet<CommandMenuItem> children = new HashSet<CommandMenuItem>(Children);
            Items.Filter = item => !(item is CommandMenuItem child) || !children.Contains(child) || child.PassRelatedItems();
            foreach (CommandMenuItem child in children)
                child.RefreshViews();
        }

        internal void RaiseOnClick()
        {
            OnClick();
        }

        /// <summary>
        /// An entry that runs its command closes the flyout; no MenuBase above the menu does.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            CommandMenu?.HideFlyout();
        }

        internal virtual ICommand GetCommand()
        {
            return Command;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
