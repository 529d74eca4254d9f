/*
 * Checks that Utils.SingleTaskScheduler cancels the earlier work's token when new work is run and
 * leaves the newest token live. It also checks that the work delegate runs on the calling thread
 * during Run, so the returned task is already complete.
 */
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class SingleTaskSchedulerTests
    {
        [Fact]
        public void NewWorkCancelsThePreviousWorkAndStartsOnTheCallingThread()
        {
            Utils.SingleTaskScheduler scheduler = new Utils.SingleTaskScheduler();
            CancellationToken first = default, second = default;
            int thread = -1;

            scheduler.Run("first", ct => { first = ct; return Task.CompletedTask; });
            Task run = scheduler.Run("second", ct => { second = ct; thread = Thread.CurrentThread.ManagedThreadId; return Task.CompletedTask; });

            Assert.True(first.IsCancellationRequested);
            Assert.False(second.IsCancellationRequested);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.True(run.IsCompleted);
        }
    }
}
