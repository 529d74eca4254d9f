/*
 * Declares the user32 GetCursorPos import together with the POINT struct it fills.
 */
using System.Runtime.InteropServices;

namespace BelsaTra.Utils
{
    public static class User32
    {
        /// <summary>
        /// The cursor position in screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out Win32Structures.POINT point);
    }

    public static class Win32Structures
    {
        /// <summary>
        /// Sequential layout keeps x then y as two 32-bit ints, the order the native call writes
        /// them in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }
    }
}
