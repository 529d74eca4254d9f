/*
 * Wraps layout and XAML-loading work in timing and trace scopes. InitializeXamlComponent counts
 * nesting in static fields, so only the outermost call opens the top-level HpcHelperNET timer.
 * That timer stays open across nested component loads and is disposed when the count returns to
 * zero. Profile builds a context string from the operation, the element type and the element name.
 * It calls the work directly when ScopedTraceNET reports tracing as disabled; otherwise it nests
 * timer and trace scopes whose depth depends on DebugUtil.TRACING_LEVEL.
 */
namespace BelsaTra.GarmeRix
{
    using System;
    using System.Windows;
    using BelsaTra.BaseServices.DebugUtils;
    using BelsaTra.Utils;

    public static class ProfileHelper
    {
        /// <summary>
        /// Number of InitializeXamlComponent calls currently on the stack; 0 means no top-level
        /// timer is open.
        /// </summary>
        static int nestingDepth = 0;
        static HpcHelperNET topLevelInitializeXamlComponent = null;

        public static void InitializeXamlComponent(Type type, Action fn)
        {
            if (nestingDepth == 0)
            {
                topLevelInitializeXamlComponent = new HpcHelperNET("InitializeXamlComponent_TOP_LEVEL");
            }

            nestingDepth++;

            try
            {
                // Each call, nested or not, gets its own trace scope named after the component
                // type, such as "MainWindow.InitializeXamlComponent".
                using (new ScopedTraceNET(String.Format("{0}.InitializeXamlComponent", type.Name)))
                {
                    fn();
                }
            }
            finally
            {
                // Also when fn throws, so later calls see depth 0 again.
                nestingDepth--;

                if (nestingDepth == 0)
                {
                    topLevelInitializeXamlComponent.Dispose();
                    topLevelInitializeXamlComponent = null;
                }
            }
        }

        public static void Profile(string contextName, FrameworkElement elem, Action action, Size? size = null)
        {
            // Adapts the Action to the generic overload with a dummy result of 0, so one code path
            // handles both.
            Profile(contextName, elem, () => { action(); return 0; }, size);
        }

        public static T Profile<T>(string contextName, FrameworkElement elem, Func<T> func, Size? size = null)
        {
            // For a DockPanelEx named mainPanel being measured, this gives "MeasureOverride
            // DockPanelEx/mainPanel"; the logging text adds the size after a space.
            string fullContext = contextName + " " + elem.GetType().Name + "/" + elem.Name;
            string textForLogging = fullContext + " " + size;

            DebugHook(true, fullContext);

            if (!ScopedTraceNET.IsEnabled())
            {
                return func();
            }

            try
            {
                T ret;

                // Level 0 uses a single trace scope. Higher levels nest three scopes inside one
                // timer, going from the bare operation name to the full context plus size.
                if (DebugUtil.TRACING_LEVEL == 0)
                {
                    using (new HpcHelperNET(fullContext))
                    {
                        using (new ScopedTraceNETSafe(fullContext, elem))
                        {
                            ret = func();
                        }
                    }

                    return ret;
                }

                using (new HpcHelperNET(fullContext))
                {
                    using (new ScopedTraceNETSafe(contextName, elem))
                    {
                        using (new ScopedTraceNETSafe(fullContext, elem))
                        {
                            using (new ScopedTraceNETSafe(textForLogging, elem))
                            {
                                ret = func();
                            }
                        }
                    }
                }

                return ret;
            }
            finally
            {
                DebugHook(false, fullContext);
            }
        }

        static void DebugHook(bool before, string fullContext)
        {
            if (fullContext == "MeasureOverride PlaylistPanel/playlistPanel")
            {
            }
        }
    }
}
