using System;
using System.Diagnostics;
using System.Windows;

namespace BelsaTra.BaseServices.DebugUtils
{
    public static class DebugUtil
    {
        /// <summary>
        /// Tracing is off until the program switches it on here.
        /// </summary>
        public static bool TRACING_ENABLED = false;

        /// <summary>
        /// 0 traces each profiled scope once; higher levels add nested scopes with more detail.
        /// </summary>
        public static int TRACING_LEVEL = 0;
    }

    /// <summary>
    /// Writes an enter line when created and a leave line when disposed, while tracing is on.
    /// </summary>
    public class ScopedTraceNET : IDisposable
    {
        private readonly string scopeName;
        private readonly bool entered;

        public ScopedTraceNET(string scopeName)
        {
            this.scopeName = scopeName;
            // A scope that wrote no enter line writes no leave line either, even when tracing is
            // switched on in between.
            entered = IsEnabled();
            if (entered)
                Trace.WriteLine("Enter " + scopeName);
        }

        public static bool IsEnabled()
        {
            return DebugUtil.TRACING_ENABLED;
        }

        public void Dispose()
        {
            if (entered)
                Trace.WriteLine("Leave " + scopeName);
        }
    }

    /// <summary>
    /// A trace scope that names the element it runs for; the element may be null.
    /// </summary>
    public class ScopedTraceNETSafe : ScopedTraceNET
    {
        public ScopedTraceNETSafe(string scopeName, FrameworkElement element)
            : base(scopeName + " [" + element?.GetType().Name + "/" + element?.Name + "]")
        {
        }
    }
}
