using System;
using System.Diagnostics;
using BelsaTra.BaseServices.DebugUtils;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Times the scope it is used in and writes the elapsed time to the trace when it ends, while
    /// tracing is on.
    /// </summary>
    public class HpcHelperNET : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public HpcHelperNET(string name)
        {
            this.name = name;
        }

        public void Dispose()
        {
            stopwatch.Stop();
            if (ScopedTraceNET.IsEnabled())
                Trace.WriteLine(string.Format("{0}: {1:0.000} ms", name, stopwatch.Elapsed.TotalMilliseconds));
        }
    }
}
