/*
 * Checks that an ActivityNotifier subclass calls the listeners on its activity list and on its
 * processing list. Notifier exposes the two notify calls, and a shared log records each call in
 * order. The test shows that a listener added twice is called twice, removed listeners get
 * nothing, and RemoveAllListeners empties both lists.
 */
using System.Collections.Generic;
using SolneTor;
using Xunit;

namespace Tests
{
    public class ActivityNotifierTests
    {
        class Listener : ActivityNotifier.IStateChangeListener
        {
            public List<string> Calls;

            public Listener(List<string> calls)
            {
                Calls = calls;
            }

            public void OnActivityStateChanged()
            {
                Calls.Add("activity");
            }

            public void OnProcessingStateChanged()
            {
                Calls.Add("processing");
            }
        }

        class Notifier : ActivityNotifier
        {
            public void NotifyBoth()
            {
                NotifyActivityListeners();
                NotifyProcessingStateListeners();
            }
        }

        [Fact]
        public void EachListIsNotifiedUntilItsListenersAreRemoved()
        {
            List<string> calls = new List<string>();
            Listener twice = new Listener(calls);
            Listener removed = new Listener(new List<string>());
            Notifier notifier = new Notifier();
            notifier.AddActivityChangeListener(twice);
            // Added twice to the activity list, so one activity notification writes two entries to
            // the log.
            notifier.AddActivityChangeListener(twice);
            notifier.AddActivityChangeListener(removed);
            notifier.AddProcessingStateChangeListener(twice);
            notifier.AddProcessingStateChangeListener(removed);
            // The removed listener has its own log, which stays empty once it is off both lists.
            notifier.RemoveActivityChangeListener(removed);
            notifier.RemoveProcessingStateChangeListener(removed);

            notifier.NotifyBoth();

            // Traced: the duplicate activity registration gives two "activity" entries, then the
            // single processing registration gives one "processing".
            Assert.Equal(new[] { "activity", "activity", "processing" }, calls);
            Assert.Empty(removed.Calls);

            notifier.RemoveAllListeners();
            notifier.NotifyBoth();
            // The count stays at three, so neither list calls anyone after RemoveAllListeners.
            Assert.Equal(3, calls.Count);
        }
    }
}
