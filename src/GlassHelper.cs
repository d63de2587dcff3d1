using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace AeroCalc
{
    /// <summary>
    /// Extends the window frame's glass into the client area.
    /// </summary>
    public static class GlassHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        /// <summary>
        /// With PreserveSig false, a failing HRESULT, such as desktop composition being off, is
        /// thrown as an exception.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        /// <summary>
        /// Extends the glass by the four margins (-1 on every side covers the whole client area)
        /// and makes the window and its Win32 side transparent so the glass shows.
        /// </summary>
        public static void ExtendGlass(Window window, int left, int right, int top, int bottom)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            var margins = new MARGINS { cxLeftWidth = left, cxRightWidth = right, cyTopHeight = top, cyBottomHeight = bottom };
            DwmExtendFrameIntoClientArea(hwnd, ref margins);
            window.Background = Brushes.Transparent;
            HwndSource.FromHwnd(hwnd).CompositionTarget.BackgroundColor = Colors.Transparent;
        }
    }
}
