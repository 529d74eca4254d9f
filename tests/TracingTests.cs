using System.Diagnostics;
using System.IO;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using Xunit;

namespace Tests
{
    public class TracingTests
    {
        [Fact]
        public void ScopesTraceOnlyWhileTracingIsOn()
        {
            StringWriter output = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                ScopedTraceNET before = new ScopedTraceNET("before");
                DebugUtil.TRACING_ENABLED = true;
                using (new HpcHelperNET("timed"))
                using (new ScopedTraceNET("scope"))
                {
                }
                before.Dispose();
                DebugUtil.TRACING_ENABLED = false;
                using (new ScopedTraceNET("after"))
                {
                }
            }
            finally
            {
                DebugUtil.TRACING_ENABLED = false;
                Trace.Listeners.Remove(listener);
            }

            string[] lines = output.ToString().Trim().Split('\n');
            Assert.Equal(3, lines.Length);
            Assert.Equal("Enter scope", lines[0].Trim());
            Assert.Equal("Leave scope", lines[1].Trim());
            Assert.StartsWith("timed: ", lines[2]);
            Assert.EndsWith(" ms", lines[2].Trim());
        }
    }
}
