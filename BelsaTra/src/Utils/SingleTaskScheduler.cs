using System;
using System.Threading;
using System.Threading.Tasks;

namespace Utils
{
    /// <summary>
    /// Keeps one piece of work current: starting new work cancels the token of the work started
    /// before it.
    /// </summary>
    public class SingleTaskScheduler
    {
        private CancellationTokenSource current;

        /// <summary>
        /// Starts the work on the calling thread, so work that awaits comes back to that thread's
        /// context.
        /// </summary>
        public Task Run(string name, Func<CancellationToken, Task> work)
        {
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            Interlocked.Exchange(ref current, tokenSource)?.Cancel();
            return work(tokenSource.Token);
        }
    }
}
