using System;
using System.Collections;
using System.Collections.Generic;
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
            // Removes from the menu the key binding whose gesture display string matches, so the
            // old state's shortcut is dropped.
            if (!string.IsNullOrEmpty(currentStateItem.InputGestureText) && CommandMenu != null)
            {
                var keyGesture = KeyGestureHelper.GetKeyGesture(InputGestureText);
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
}
