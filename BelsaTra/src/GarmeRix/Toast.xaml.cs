/*
 * Popup that shows a short text at the mouse pointer, or to the right of a given element, and
 * closes itself after a timeout. One static timer and one static currentToast mean only one toast
 * is open at a time. Opening a new toast while the timer runs closes the old one first. The timer
 * is created on the first call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace GarmeRix
{
    /// <summary>
    /// Interaction logic for Toast.xaml
    /// </summary>
    public partial class Toast : System.Windows.Controls.Primitives.Popup
    {
        private static Toast currentToast = null;
        private static DispatcherTimer timer = null;

        Toast(string text)
        {
            InitializeComponent();
            textBlock.Text = text;
            // Placement at the mouse pointer is the default; openToast switches to the right of a
            // target when one is given.
            Placement = PlacementMode.Mouse;
        }

        public static void openToast(string text, UInt32 timeoutInMilliseconds, UIElement placementTarget = null)
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += Timer_Tick;
            }
            // A running timer means the previous toast is still open, so it is stopped and closed
            // before being replaced.
            if (timer.IsEnabled)
            {
                timer.Stop();
                currentToast.IsOpen = false;
            }
            currentToast = new Toast(text);

            if (placementTarget != null)
            {
                currentToast.PlacementTarget = placementTarget;
                currentToast.Placement = PlacementMode.Right;
            }

            currentToast.IsOpen = true;
            timer.Interval = TimeSpan.FromMilliseconds(timeoutInMilliseconds);
            timer.Start();
        }


        private static void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped here, so each openToast call closes its toast once.
            timer.Stop();
            currentToast.IsOpen = false;
        }
    }
}
