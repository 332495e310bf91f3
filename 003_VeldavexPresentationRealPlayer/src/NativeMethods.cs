using System;
using System.Runtime.InteropServices;

namespace Veldavex.Presentation.RealPlayer
{
    /// <summary>
    /// Imports of user32.dll.
    /// </summary>
    internal static class NativeMethods
    {
        public const int SW_HIDE = 0;
        public const int SW_SHOW = 5;
        public const int SW_RESTORE = 9;

        /// <summary>
        /// The device bits in the high word of WM_APPCOMMAND's lParam.
        /// </summary>
        private const int FAPPCOMMAND_MASK = 0xF000;

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(int hWnd);

        [DllImport("user32.dll")]
        public static extern int SetActiveWindow(int hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// GET_APPCOMMAND_LPARAM: the command in the high word, without the device bits.
        /// </summary>
        public static Int16 GetAppCommandLParam(int lParam)
        {
            return (Int16)(((lParam >> 16) & 0xFFFF) & ~FAPPCOMMAND_MASK);
        }
    }
}
