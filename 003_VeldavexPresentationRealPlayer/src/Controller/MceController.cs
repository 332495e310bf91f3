/*
 * Finds top-level windows by class name and hides or shows them through user32; each call looks
 * the window up again and does nothing when no such window exists.
 */
using System;

namespace Veldavex.Presentation.RealPlayer.Controller
{
    /// <summary>
    /// Hides and restores Media Center's window and the taskbar while the player is shown.
    /// </summary>
    public static class MceController
    {
        private const string MceWindowClass = "eHome Render Window";
        private const string TaskbarWindowClass = "Shell_TrayWnd";

        public static void HideMce()
        {
            Show(MceWindowClass, NativeMethods.SW_HIDE);
        }

        public static void RestoreMce()
        {
            Show(MceWindowClass, NativeMethods.SW_RESTORE);
        }

        public static void HideTaskbar()
        {
            Show(TaskbarWindowClass, NativeMethods.SW_HIDE);
        }

        public static void RestoreTaskbar()
        {
            // The taskbar comes back with SW_SHOW, while Media Center's window uses SW_RESTORE,
            // which also un-minimizes it.
            Show(TaskbarWindowClass, NativeMethods.SW_SHOW);
        }

        private static void Show(string windowClass, int command)
        {
            IntPtr window = NativeMethods.FindWindow(windowClass, null);
            if (window != IntPtr.Zero)
            {
                NativeMethods.ShowWindow(window, command);
            }
        }
    }
}
