/*
 * Imports user32's SetWindowLong so callers can overwrite a window's style, picked by GWL_STYLE.
 */
using System;
using System.Runtime.InteropServices;

namespace Sytazo.Windows
{
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);
    }

    public enum WindowLongFlags
    {
        GWL_STYLE = -16
    }
}
