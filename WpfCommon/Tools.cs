using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace pelreria.WpfCommon
{
    public static class Tools
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// The mouse position on the screen, in the same units as a window's Left and Top.
        /// </summary>
        public static Point GetMousePos()
        {
            POINT p;
            GetCursorPos(out p);
            var point = new Point(p.X, p.Y);
            var source = PresentationSource.FromVisual(Application.Current.MainWindow);
            return source == null ? point : source.CompositionTarget.TransformFromDevice.Transform(point);
        }

        /// <summary>
        /// Where to put the window's top left corner: at the point, moved back inside the work area
        /// where the window would stick out of it.
        /// </summary>
        public static Point GetShowPos(Point point, Window window)
        {
            var area = SystemParameters.WorkArea;
            var x = Math.Max(area.Left, Math.Min(point.X, area.Right - window.Width));
            var y = Math.Max(area.Top, Math.Min(point.Y, area.Bottom - window.Height));
            return new Point(x, y);
        }
    }
}
