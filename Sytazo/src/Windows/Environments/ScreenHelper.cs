using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Application = System.Windows.Application;

namespace Sytazo.Windows.Environments
{
    /// <summary>
    /// Bounds in device-independent units, as WPF positions windows.
    /// </summary>
    public static class ScreenHelper
    {
        public static Rect GetScreenBoundsByWindow(Window window)
        {
            // Screen bounds come in device pixels.
            var bounds = Screen.FromHandle(new WindowInteropHelper(window).Handle).Bounds;
            var rect = new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            var source = PresentationSource.FromVisual(window);
            if (source != null && source.CompositionTarget != null)
            {
                // At 150% scaling a 1920x1080 screen becomes 1280x720 units. A window with no
                // presentation source yet keeps its bounds in pixels.
                rect.Transform(source.CompositionTarget.TransformFromDevice);
            }
            return rect;
        }

        public static Rect MainWindowBounds
        {
            get
            {
                var window = Application.Current.MainWindow;
                // ActualWidth and ActualHeight are 0 until the window has been laid out.
                return new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
            }
        }

        public static Rect MainWindowScreenBounds
        {
            get { return GetScreenBoundsByWindow(Application.Current.MainWindow); }
        }
    }
}
