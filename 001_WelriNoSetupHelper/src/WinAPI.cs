/*
 * Shows or hides a top-level window found by its exact title, through two user32 calls.
 */
using System;
using System.Runtime.InteropServices;

namespace WelriNoSetupHelper
{
    public static class WinAPI
    {
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static void SetConsoleVisibility(string consoleTitle, bool visible)
        {
            // A null class name makes FindWindow match on the title alone.
            IntPtr hWnd = FindWindow(null, consoleTitle);
            // With no matching window, nothing happens and no error is reported.
            if (hWnd == IntPtr.Zero) return;
            if (visible)
            {
                ShowWindow(hWnd, 1); // Show
            }
            else
            {
                ShowWindow(hWnd, 0); // Hide
            }
        }
    }
}
