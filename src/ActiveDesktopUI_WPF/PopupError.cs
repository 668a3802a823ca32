using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Overlay that dims what is under it and shows the given lines in a box. It stays hidden
    /// until show(), and a click anywhere on it removes it from its panel.
    /// </summary>
    class PopupError : Grid
    {
        public PopupError(Window window, List<Inline> lines)
        {
            this.Background = new SolidColorBrush(Color.FromArgb(150, 0, 0, 0));
            this.Visibility = Visibility.Hidden;

            TextBlock text = new TextBlock();
            text.Inlines.AddRange(lines);
            text.FontFamily = new FontFamily("Myriad Pro");
            text.FontSize = 16;
            text.Foreground = Brushes.White;
            text.TextWrapping = TextWrapping.Wrap;
            text.MaxWidth = window.ActualWidth / 2;

            Border box = new Border();
            box.Background = new SolidColorBrush(Color.FromRgb(194, 57, 43));
            box.Padding = new Thickness(20);
            box.HorizontalAlignment = HorizontalAlignment.Center;
            box.VerticalAlignment = VerticalAlignment.Center;
            box.Child = text;
            this.Children.Add(box);

            this.MouseDown += (s, a) => ((Panel)this.Parent).Children.Remove(this);
        }

        public void show()
        {
            this.Visibility = Visibility.Visible;
        }
    }
}
