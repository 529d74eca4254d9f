using System;
using System.Windows.Threading;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Runs one pending action once after a delay, on the thread that created the wrapper.
    /// Scheduling again replaces the pending action and restarts the delay.
    /// </summary>
    public class TimerWrapper
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private readonly int defaultDelayMs;
        private Action pendingAction;

        public TimerWrapper(int defaultDelayMs)
        {
            this.defaultDelayMs = defaultDelayMs;
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Without a delay the one given to the constructor is used.
        /// </summary>
        public void Schedule(Action action, int? delayMs = null)
        {
            timer.Stop();
            pendingAction = action;
            timer.Interval = TimeSpan.FromMilliseconds(delayMs ?? defaultDelayMs);
            timer.Start();
        }

        public void Cancel()
        {
            timer.Stop();
            pendingAction = null;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Action action = pendingAction;
            Cancel();
            action?.Invoke();
        }
    }
}
