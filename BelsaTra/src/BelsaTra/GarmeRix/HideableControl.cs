/*
 * Shows ActivatableDataTemplate only while IsActive is true and the text of TriggerBinding equals
 * Value, ignoring case; otherwise the control shows nothing. All four dependency properties share
 * one change callback, so a change to any of them re-runs UpdateState, which picks the template
 * and passes it to SetTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
    public class HideableControl : ContentControl
    {
        public HideableControl()
        {
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        /// <summary>
        /// Defaults to true, so the control can match as soon as the other three inputs are set.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
               DependencyProperty.Register("IsActive", typeof(bool), typeof(HideableControl), new PropertyMetadata(true, OnPropertyChanged));


        public DataTemplate ActivatableDataTemplate
        {
            get { return (DataTemplate)GetValue(ActivatableDataTemplateProperty); }
            set { SetValue(ActivatableDataTemplateProperty, value); }
        }

        public static readonly DependencyProperty ActivatableDataTemplateProperty =
               DependencyProperty.Register("ActivatableDataTemplate", typeof(DataTemplate), typeof(HideableControl),
                                               new FrameworkPropertyMetadata(OnPropertyChanged));

        public object TriggerBinding
        {
            get { return GetValue(TriggerBindingProperty); }
            set { SetValue(TriggerBindingProperty, value); }
        }
        public static readonly DependencyProperty TriggerBindingProperty =
               DependencyProperty.Register("TriggerBinding", typeof(object), typeof(HideableControl), new FrameworkPropertyMetadata(OnPropertyChanged));


        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
               DependencyProperty.Register("Value", typeof(string), typeof(HideableControl), new FrameworkPropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Assumes o is a HideableControl, which holds because this callback is registered only on
        /// properties owned by that type.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as HideableControl).UpdateState();
        }


        void UpdateState()
        {
            // If IsActive is false or any input is null, nothing matches, so the template and
            // content are cleared.
            if (IsActive && ActivatableDataTemplate != null && TriggerBinding != null && Value != null)
            {
                // Both sides are lowered before comparing; for example, a trigger whose ToString
                // gives "Open" and a Value of "open" both become "open", so the template is
                // applied.
                if (TriggerBinding.ToString().ToLower().Equals(Value.ToLower()))
                {
                    SetTemplate(ActivatableDataTemplate);
                }
                else
                {
                    SetTemplate(null);
                }

            }
            else
            {
                SetTemplate(null);
            }
        }

        private void SetTemplate(DataTemplate newContent)
        {
            // Does nothing when the template is unchanged, so repeated matches do not rebind
            // Content on every property change.
            if (ContentTemplate != newContent)
            {
                ContentTemplate = newContent;
                if (newContent != null)
                {
                    // The "." path binds Content to the DataContext itself, so the template
                    // renders the current data.
                    SetBinding(ContentProperty, ".");
                }
                else
                {
                    SetBinding(ContentProperty, "x:Null");
                }

            }
        }
    }
}
