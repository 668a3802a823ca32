using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CyneNo;
using Constants;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// The place in the window where the background process shows its live output. The gate itself
    /// is an empty dark area; reconnect() tells the background process the screen rectangle it
    /// covers, and disconnect() tells it to stop.
    /// </summary>
    class LiveGate : Grid
    {
        /// <summary>
        /// Height as a share of the width.
        /// </summary>
        public double Scale = 1;

        /// <summary>
        /// The highest the gate's top may be, in window coordinates.
        /// </summary>
        public double TopLimit = 0;

        // Written by disconnect on a worker thread, read on the UI thread.
        private volatile bool connected = false;

        public LiveGate()
        {
            this.Background = Brushes.Black;
        }

        public void ResizeW(double width)
        {
            this.Width = width;
            this.Height = width * Scale;
            if (connected)
                reconnect();
        }

        /// <summary>
        /// The rectangle is sent once layout has placed the gate.
        /// </summary>
        public void reconnect()
        {
            connected = true;
            this.Height = this.Width * Scale;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(sendRectangle));
        }

        /// <summary>
        /// Touches no UI object, so it may run on any thread.
        /// </summary>
        public void disconnect()
        {
            connected = false;
            new SettingsManagerClient(Strings.pipeName).Send("_livegate", "");
        }

        private void sendRectangle()
        {
            Window window = Window.GetWindow(this);
            if (!connected || window == null || !window.IsVisible)
                return;

            Point topLeft = this.TransformToAncestor(window).Transform(new Point(0, 0));
            topLeft.Y = Math.Max(topLeft.Y, TopLimit);
            Point screen = window.PointToScreen(topLeft);
            new SettingsManagerClient(Strings.pipeName).Send("_livegate", string.Format(CultureInfo.InvariantCulture,
                "{0},{1},{2},{3}", (int)screen.X, (int)screen.Y, (int)this.Width, (int)(this.Width * Scale)));
        }
    }
}
