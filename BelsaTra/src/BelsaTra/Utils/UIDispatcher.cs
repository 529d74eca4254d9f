using System;
using System.Windows;
using System.Windows.Threading;

namespace BelsaTra.Utils
{
    public static class UIDispatcher
    {
        /// <summary>
        /// The dispatcher of the application's UI thread.
        /// </summary>
        public static Dispatcher Dispatcher
        {
            get { return Application.Current.Dispatcher; }
        }

        /// <summary>
        /// Runs the action at once on the UI thread, and queues it there from any other thread.
        /// </summary>
        public static void BeginInvokeIfNecessary(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }
    }
}
