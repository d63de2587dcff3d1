/*
 * Shows an About window whose glass frame is extended by passing -1 for every margin, falling back
 * to a white background when that fails or composition is off. After load, a window-message hook
 * re-applies glass or white whenever composition is toggled. Clicking anywhere drags the window,
 * and the link opens through the shell.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Diagnostics;

namespace AeroCalc
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        /// <summary>
        /// DWM sends this message when desktop composition is switched on or off.
        /// </summary>
        const int WM_DWMCOMPOSITIONCHANGED = 0x031E;

        /// <summary>
        /// With PreserveSig false, a failing HRESULT throws and the bool comes from the out
        /// parameter.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        static extern bool DwmIsCompositionEnabled();

        public About()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.

            MouseLeftButtonDown += (sender, e) => DragMove();
        }

        /// <summary>
        /// Only the glass path sets handled, so other hooks and default processing still see the
        /// message when composition goes off.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DWMCOMPOSITIONCHANGED)
            {
                if (DwmIsCompositionEnabled())
                {
                    GlassHelper.ExtendGlass(this, -1, -1, -1, -1);
                    Background = Brushes.Transparent;
                    handled = true;
                }
                else
                {
                    Background = Brushes.White;
                }
            }
            return IntPtr.Zero;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The HWND exists only once the window is loaded, so the hook cannot be added in the
            // constructor.
            var hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(hwnd).AddHook(WndProc);
            try
            {
                GlassHelper.ExtendGlass(this, -1, -1, -1, -1);
            }
            catch
            {
                Background = Brushes.White;
            }
        }

        private void HandleRequestNavigate(object sender, RoutedEventArgs e)
        {
            // Any failure to launch the URI is swallowed, and the event is still marked handled.
            try
            {
                string navigateUri = link.NavigateUri.ToString();
                Process.Start(new ProcessStartInfo(navigateUri));
            }

            catch (Exception) { }

            e.Handled = true;
        }
    }
}
