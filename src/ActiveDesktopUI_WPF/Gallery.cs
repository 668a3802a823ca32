using System.Windows;
using System.Windows.Controls;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Panel of the store's wallpapers: rows of equally wide items, wrapping with the window.
    /// </summary>
    class Gallery : WrapPanel
    {
        public Gallery()
        {
            this.ItemWidth = 320;
            this.HorizontalAlignment = HorizontalAlignment.Center;
        }
    }
}
