using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// One row of a wallpaper's details.
    /// </summary>
    class DetailItem
    {
        public UIElement Control;

        public static class ControlFactory
        {
            public enum ControlType { Label };

            /// <summary>
            /// A Label row shows "text: value".
            /// </summary>
            public static DetailItem create(ControlType type, string text, string value)
            {
                Label label = new Label();
                label.Content = text + ": " + value;
                label.FontFamily = new FontFamily("Myriad Pro");
                label.FontSize = 14;
                label.FontWeight = FontWeights.Light;
                label.Foreground = Brushes.White;

                DetailItem item = new DetailItem();
                item.Control = label;
                return item;
            }
        }
    }
}
