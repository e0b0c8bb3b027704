/*
 * Base WPF window whose instances share one tray icon through static fields for the icon, its
 * window submenu and the list of tracked windows. The first window to load builds the icon and its
 * menu, with an alert toggle, a submenu with one entry per tracked window and a close-all item,
 * and registers the main window. Later windows join through AddWindow. Activation highlights the
 * matching entry, and closing removes the window and its entry. When no tracked window remains,
 * the icon is disposed, and the next load rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using Brushes = System.Windows.Media.Brushes;
using MenuItem = System.Windows.Forms.MenuItem;
using Timer = System.Windows.Forms.Timer;

namespace Belvatia.MelriRio.Common.Presentation.Explorer
{
    public class BaseWindow : Window
    {
        /// <summary>
        /// AddWindow and RemoveWindowsMenuItem need this set, so CreateNotifyIcon must have run
        /// before either.
        /// </summary>
        private static ExtendedMenuItem allWindowsMenu;

        private static System.Windows.Forms.NotifyIcon notifyIcon;

        private readonly Stream iconStream;

        /// <summary>
        /// Static, so every BaseWindow edits the same list, which drives both the close-all loop
        /// and the icon teardown.
        /// </summary>
        private static readonly List<Window> openedWindows = new List<Window>();

        /// <summary>
        /// Balloon timeout in milliseconds, used by the overloads that take no timeout.
        /// </summary>
        private int defaultAlertTimeout = 300;

        public BaseWindow(Stream icon)
        {
            iconStream = icon;
            ShowAlerts = true;

            // Closed is hooked here and again by AddWindowsMenuItem, so a window registered
            // through AddWindow(this) runs WindowClosed twice, and the second run finds nothing
            // left to remove.
            Closed += WindowClosed;
            // The tray icon is built on Loaded rather than in the constructor.
            Loaded += BaseWindowLoaded;
            Activated += WindowActivated;
        }

        private void BaseWindowLoaded(object sender, RoutedEventArgs e)
        {
            CreateNotifyIcon();
        }

        private void WindowActivated(object sender, EventArgs e)
        {
            SetActiveMenuItem(sender as Window);
        }

        public bool ShowAlerts { get; set; }

        public int DefaultAlertTimeout
        {
            get { return defaultAlertTimeout; }
            set { defaultAlertTimeout = value; }
        }

        public void ShowAlert(string message)
        {
            // Every overload funnels into the four-argument version, filling in the default
            // timeout, an empty title and no icon.
            ShowAlert(defaultAlertTimeout, string.Empty, message, System.Windows.Forms.ToolTipIcon.None);
        }

        public void ShowAlert(int timeout, string message)
        {
            ShowAlert(timeout, string.Empty, message, System.Windows.Forms.ToolTipIcon.None);
        }

        public void ShowAlert(string title, string message)
        {
            ShowAlert(defaultAlertTimeout, title, message, System.Windows.Forms.ToolTipIcon.None);
        }

        public void ShowAlert(int timeout, string title, string message)
        {
            ShowAlert(timeout, title, message, System.Windows.Forms.ToolTipIcon.None);
        }

        public void ShowAlert(string title, string message, System.Windows.Forms.ToolTipIcon icon)
        {
            ShowAlert(defaultAlertTimeout, title, message, icon);
        }

        public void ShowAlert(int timeout, string title, string message, System.Windows.Forms.ToolTipIcon icon)
        {
            // Alerts are dropped without notice if no tray icon exists, either before any window
            // loaded or after the last tracked one closed, or if this window has alerts switched
            // off.
            if (notifyIcon != null && ShowAlerts)
            {
                notifyIcon.ShowBalloonTip(timeout, title, message, icon);
            }
        }

        public void SetDefaultAlertTimeout(int timeout)
        {
            defaultAlertTimeout = timeout;
        }

        /// <summary>
        /// Hooks Activated for menu highlighting, and through AddWindowsMenuItem hooks Closed for
        /// removal.
        /// </summary>
        public void AddWindow(Window window)
        {
            window.Activated += WindowActivated;
            openedWindows.Add(window);
            AddWindowsMenuItem(window);
            // If activation succeeds, Activated fires and WindowActivated highlights the new
            // entry.
            window.Activate();
        }


        public void CloseAllWindows()
        {
            // Each Close raises Closed, and WindowClosed removes that window from openedWindows.
            // This is what moves the loop on. A throwing Close ends the loop so the same window is
            // not retried forever. A window that cancels its Closing (for example to keep unsaved
            // changes) stays open, and so do the rest and the application.
            while (openedWindows.Count != 0)
            {
                try
                {
                    var window = openedWindows[0];
                    window.Close();
                    if (openedWindows.Contains(window))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    break;
                }
            }
            // Reached when the list empties or a Close threw; the calling window then closes
            // itself and the application shuts down.
            Close();

            if (Application.Current != null)
            {
                Application.Current.Shutdown();
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            var window = sender as Window;

            openedWindows.Remove(window);
            RemoveWindowsMenuItem(window);
            // When the last tracked window goes, the tray icon is hidden, stripped of its image
            // and disposed, in that order. The next window to load then builds a new one.
            if (openedWindows.Count == 0 && notifyIcon != null)
            {
                notifyIcon.Visible = false;
                notifyIcon.Icon = null;
                notifyIcon.Dispose();
                notifyIcon = null;
            }
        }

        private void CreateNotifyIcon()
        {
            // This is a expensive operation, initialize only once
            if (notifyIcon == null)
            {
                notifyIcon = new System.Windows.Forms.NotifyIcon();
                try
                {
                    if (iconStream != null)
                    {
                        // The Icon constructor reads the stream here, and a null stream leaves the
                        // tray icon without an image.
                        notifyIcon.Icon = new Icon(iconStream);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading the stream is rethrown with the original exception
                    // kept as the inner one.
                    throw new Exception("Unable to load icon for notifyMenu in tray. Please add correct icon stream to BaseWindow constructor.", ex);
                }

                var contextMenu = new System.Windows.Forms.ContextMenu();

                // Create "Show alerts" menu item
                var showAlertMenu = new MenuItem();
                showAlertMenu.Text = "Show alerts";
                showAlertMenu.Checked = ShowAlerts;
                showAlertMenu.Click += MenuItemShowAlertsClick;
                contextMenu.MenuItems.Add(showAlertMenu);

                // When an Application exists, the submenu's own entry and the first registered
                // window are its main window; otherwise they are this window.
                if (Application.Current != null)
                {
                    allWindowsMenu = new ExtendedMenuItem(Application.Current.MainWindow) { Text = "MelriRio" };
                }
                else
                {
                    allWindowsMenu = new ExtendedMenuItem(this) { Text = "MelriRio" };
                }
                contextMenu.MenuItems.Add(allWindowsMenu);

                // Create "Close" menu item

                var closeMenu = new MenuItem();
                closeMenu.Text = "CloseAll";
                closeMenu.Click += MenuItemCloseClick;
                contextMenu.MenuItems.Add(closeMenu);

                notifyIcon.ContextMenu = contextMenu;
                notifyIcon.Visible = true;
                if (Application.Current != null)
                {
                    // This puts the main window into openedWindows and into the submenu that was
                    // just built.
                    AddWindow(Application.Current.MainWindow);
                }
                else
                {
                    AddWindow(this);
                }
            }
        }

        private void MenuItemShowAlertsClick(object sender, EventArgs e)
        {
            // The handler is bound to the window that built the icon, so the toggle changes only
            // that window's flag, and the others keep their own.
            ShowAlerts = !ShowAlerts;

            if (sender is MenuItem)
            {
                (sender as MenuItem).Checked = ShowAlerts;
            }
        }

        private void MenuItemCloseClick(object sender, EventArgs e)
        {
            CloseAllWindows();
        }

        private void AddWindowsMenuItem(Window window)
        {
            var menu = new ExtendedMenuItem(window);
            allWindowsMenu.MenuItems.Add(menu);
            window.Closed += WindowClosed;
        }

        private void RemoveWindowsMenuItem(Window window)
        {
            // Get all window menu items with the supplied window

            var menuItems = new List<MenuItem>();
            // Matches are collected first and removed afterwards, so the collection is not changed
            // while it is enumerated, and every entry for the window goes.
            foreach (var item in allWindowsMenu.MenuItems)
            {
                ExtendedMenuItem menuItem = item as ExtendedMenuItem;
                if (menuItem != null && menuItem.AssociatedWindow == window)
                {
                    menuItems.Add(menuItem);
                }
            }

            // Remove those menu items

            foreach (var menuItem in menuItems)
            {
                allWindowsMenu.MenuItems.Remove(menuItem);
            }
        }

        private void SetActiveMenuItem(Window window)
        {
            // Activation can come before any tray menu exists, and then nothing is marked.
            if (allWindowsMenu == null)
                return;

            // Entries for the activated window become the default item, which Windows Forms shows
            // in bold, and all others are cleared; children that are not ExtendedMenuItem are
            // skipped.
            foreach (var item in allWindowsMenu.MenuItems)
            {
                ExtendedMenuItem menuItem = item as ExtendedMenuItem;
                if (menuItem != null)
                {
                    if (menuItem.AssociatedWindow == window)
                    {
                        menuItem.DefaultItem = true;
                    }
                    else
                    {
                        menuItem.DefaultItem = false;
                    }
                }
            }
        }
    }
}
