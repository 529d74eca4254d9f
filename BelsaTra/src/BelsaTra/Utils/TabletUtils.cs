using System;
using Microsoft.Win32;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Tells whether Windows runs in tablet mode, and raises TabletModeChanged when the user
    /// switches it.
    /// </summary>
    public static class TabletUtils
    {
        private const string ImmersiveShellKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\ImmersiveShell";
        private static bool lastTabletMode;

        static TabletUtils()
        {
            lastTabletMode = IsTabletMode;
            // Switching the mode broadcasts a setting change, which arrives here.
            SystemEvents.UserPreferenceChanged += (s, e) => CheckTabletMode();
        }

        public static event EventHandler TabletModeChanged;

        public static bool IsWin10OrHigher
        {
            get { return OperatingSystem.IsWindowsVersionAtLeast(10); }
        }

        /// <summary>
        /// The tablet mode setting of the current user; only Windows 10 and later have it.
        /// </summary>
        public static bool IsWin10TabletMode
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ImmersiveShellKey))
                    return key?.GetValue("TabletMode") is int mode && mode == 1;
            }
        }

        public static bool IsTabletMode
        {
            get { return IsWin10OrHigher && IsWin10TabletMode; }
        }

        private static void CheckTabletMode()
        {
            bool tabletMode = IsTabletMode;
            if (tabletMode == lastTabletMode)
                return;
            lastTabletMode = tabletMode;
            TabletModeChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
