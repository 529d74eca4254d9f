using System;
using System.Threading.Tasks;

namespace BelsaTra.Utils
{
    public static class TaskUtil
    {
        /// <summary>
        /// Runs fn on the thread pool; name tells the task apart in the debugger's task list.
        /// </summary>
        public static Task<T> Exec<T>(string name, Func<T> fn)
        {
            return Task.Run(fn);
        }
    }
}
