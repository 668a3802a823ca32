using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyneNo
{
    /// <summary>
    /// Helpers shared by the window and the library: a log file and two WPF lookups.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Appends the message, with its time, to CyneNo.log in the user's temp folder, where it
        /// can be read after the windowed program has gone. Failing to write is not reported.
        /// </summary>
        public static void Log(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "CyneNo.log"),
                    DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent; null when no child is a T.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Size of the label's content as text in the label's font, without its padding.
        /// </summary>
        public static Size MeasureString(Label label)
        {
            FormattedText text = new FormattedText(
                Convert.ToString(label.Content),
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch),
                label.FontSize,
                Brushes.Black,
                VisualTreeHelper.GetDpi(label).PixelsPerDip);
            return new Size(text.Width, text.Height);
        }
    }
}
