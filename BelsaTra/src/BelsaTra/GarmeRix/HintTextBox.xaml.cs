/*
 * Wraps an inner text box from the XAML, named textBox, with a hint text block, emptyTextBlock,
 * that is visible only while that box is empty. Each edit in the inner box flows through
 * textBox_TextChanged, which copies the text into the Text property, toggles the hint and raises
 * the bubbling TextChanged routed event. Pressing Return runs the control's own EnterCommand,
 * whose handler raises the bubbling Enter routed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// Interaction logic for HintTextBox.xaml
    /// </summary>
    public partial class HintTextBox : UserControl
    {
        /// <summary>
        /// Created per instance; EnterCommand only exposes it, so callers cannot swap it after the
        /// constructor has added its bindings.
        /// </summary>
        RoutedCommand enterCommand = new RoutedCommand();




        /// <summary>
        /// Binds two way by default, so a plain binding on Text receives the text typed into the
        /// inner box.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
              DependencyProperty.Register("Text", typeof(string), typeof(HintTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty EmptyTextProperty =
               DependencyProperty.Register("EmptyText", typeof(string), typeof(HintTextBox),new FrameworkPropertyMetadata(string.Empty));



        public HintTextBox()
        {
            InitializeComponent();

            // Subscribing right after InitializeComponent has created textBox keeps Text, the hint
            // and the TextChanged event in step with every edit.
            textBox.TextChanged += new TextChangedEventHandler(textBox_TextChanged);

            // Return pressed inside the inner text box reaches this control and raises Enter. The
            // bindings belong to this instance, since each one has its own command.
            CommandBindings.Add(new CommandBinding(EnterCommand, OnExecuteEnterCommand));
            InputBindings.Add(new InputBinding(EnterCommand, new KeyGesture(Key.Return)));
        }

        public RoutedCommand EnterCommand
        {
            get
            {
                return this.enterCommand;
            }
        }

        private void OnExecuteEnterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            RaiseEnterEvent();
        }


        /// <summary>
        /// Bubbles, so a handler on any ancestor element can react to Enter from this control.
        /// </summary>
        public static readonly RoutedEvent EnterEvent = EventManager.RegisterRoutedEvent(
           "Enter", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HintTextBox));


        public event RoutedEventHandler Enter
        {
            add { AddHandler(EnterEvent, value); }
            remove { RemoveHandler(EnterEvent, value); }
        }


        void RaiseEnterEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(HintTextBox.EnterEvent, this);
            RaiseEvent(newEventArgs);
        }

        // Provide CLR accessors for assigning an event handler.
        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        // A helper method to raise the TextChanged event.
        void RaiseTextChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(HintTextBox.TextChangedEvent, this);
            RaiseEvent(newEventArgs);
        }

        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(
          "TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(HintTextBox));

       



        private void updateEmptyTextVisibility()
        {
            // A length of zero shows the hint; any character, even a space, collapses it.
            var emptySource = textBox.Text.Length == 0;
            emptyTextBlock.Visibility = emptySource ? Visibility.Visible : Visibility.Collapsed;

        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text is copied before TextChanged is raised, so handlers that read Text see the new
            // value.
            Text = textBox.Text;
            updateEmptyTextVisibility();
            RaiseTextChangedEvent();
        }


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string EmptyText
        {
            get { return (string)GetValue(EmptyTextProperty); }
            set { SetValue(EmptyTextProperty, value); }
        }


    }
}
