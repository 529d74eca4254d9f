using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using ManagedInterfaces;

namespace SolneTor
{
    /// <summary>
    /// Notifier for Download Activity and other List items
    /// </summary>
    public class ActivityNotifier : BindableObject
    {
        public interface IStateChangeListener
        {
            void OnActivityStateChanged();
            void OnProcessingStateChanged();
        }

        List<IStateChangeListener> activityListeners = new List<IStateChangeListener>();
        List<IStateChangeListener> processingStateListeners = new List<IStateChangeListener>();

        /// <summary>
        /// Constructor for class ActivityNotifier.
        /// </summary>
        public ActivityNotifier() 
        {
        }

        /// <summary>
        /// Method to add IStateChangeListeners who want to be informed when an Activities' state has changed to the List of Activity Listener
        /// </summary>
        public void AddActivityChangeListener(IStateChangeListener listener)
        {
            // Duplicates are not filtered out, so adding the same listener twice means it is
            // notified twice and has to be removed twice.
            lock (activityListeners)
                activityListeners.Add(listener);
        }

        /// <summary>
        /// Method to add IStateChangeListeners who want to be informed when an Activities' state has changed to the List of Processing Listener
        /// </summary>
        public void AddProcessingStateChangeListener(IStateChangeListener listener)
        {
            lock (processingStateListeners)
                processingStateListeners.Add(listener);
        }

        /// <summary>
        /// Method to remove IStateChangeListeners from the List of Activity Listener
        /// </summary>
        public void RemoveActivityChangeListener(IStateChangeListener listener)
        {
            lock (activityListeners)
                activityListeners.Remove(listener);
        }

        /// <summary>
        /// Method to remove IStateChangeListeners from the List of Processing Listener
        /// </summary>
        public void RemoveProcessingStateChangeListener(IStateChangeListener listener)
        {
            lock (processingStateListeners)
                processingStateListeners.Remove(listener);
        }

        /// <summary>
        /// Method to remove all IStateChangeListeners out of all Lists of Listener
        /// </summary>
        public void RemoveAllListeners()
        {
            // Each list is locked on its own, so a notification on the other list can run between
            // the two clears.
            lock (activityListeners)
                activityListeners.Clear();

            lock (processingStateListeners)
                processingStateListeners.Clear();
        }

        /// <summary>
        /// Method to notify all IStateChangeListeners in the List of Activity Listener
        /// </summary>
        protected virtual void NotifyActivityListeners()
        {
            // Callbacks run while the lock is held. A listener that adds or removes an activity
            // listener from inside its callback changes the list during the loop, which makes the
            // enumeration throw, even on the same thread.
            lock (activityListeners)
            {
                foreach (IStateChangeListener listener in activityListeners)
                    listener.OnActivityStateChanged();
            }
        }

        /// <summary>
        /// Method to notify all IStateChangeListeners in the List of Processing Listener
        /// </summary>
        protected void NotifyProcessingStateListeners()
        {
            // Same rule as for activity listeners: the callbacks run under the lock, so they must
            // not change this list.
            lock (processingStateListeners)
            {
                foreach (IStateChangeListener listener in processingStateListeners)
                    listener.OnProcessingStateChanged();
            }

        }

    }
}
