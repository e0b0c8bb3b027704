using System.Windows;
using MenuItem = System.Windows.Forms.MenuItem;

namespace Belvatia.MelriRio.Common.Presentation.Explorer
{
    /// <summary>
    /// Tray menu entry of a window: shows the window's title, a click brings the window forward.
    /// </summary>
    public class ExtendedMenuItem : MenuItem
    {
        public ExtendedMenuItem(Window window)
        {
            AssociatedWindow = window;
            Text = window.Title;
            Click += (sender, e) =>
            {
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }
                window.Activate();
            };
        }

        public Window AssociatedWindow { get; private set; }
    }
}
