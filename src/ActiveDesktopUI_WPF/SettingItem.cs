using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CyneNo;
using Constants;
using JSONData = CyneNo.JSONParser.JSONData;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// One node of a wallpaper's settings panel. Value controls start from the background process's
    /// current values and send every change to it. A node with "depends": {"name", "value"} is
    /// enabled only while that setting has that value.
    /// </summary>
    class SettingItem
    {
        public SettingItem Parent;
        public List<SettingItem> Children = new List<SettingItem>();
        public UIElement Control;

        private class ValueDependency
        {
            public SettingItem item;
            public string name;
            public string value;
        }

        // The dependencies of the settings panel shown now.
        private static List<ValueDependency> valueDependencies = new List<ValueDependency>();

        public static void clearValueDependencies()
        {
            valueDependencies.Clear();
        }

        private static void change(string name, string value)
        {
            new SettingsManagerClient(Strings.pipeName).Send(name, value);
            foreach (ValueDependency d in valueDependencies)
            {
                if (d.name == name)
                    d.item.Control.IsEnabled = d.value == value;
            }
        }

        public static class ControlFactory
        {
            public enum ControlType { Panel, Option, Label, TextBox, Colorpicker, Filepicker };

            /// <summary>
            /// A Panel is an empty Grid that the caller fills with its children's rows; every other
            /// type is one row. commands holds the current values by setting name, and may be null.
            /// </summary>
            public static SettingItem create(ControlType type, Dictionary<string, JSONData.JSONNode> data, Dictionary<string, string> commands)
            {
                SettingItem item = new SettingItem();
                string name = data.ContainsKey("name") ? (string)data["name"].data : null;
                string text = data.ContainsKey("text") ? (string)data["text"].data : "";
                string current = null;
                if (commands != null && name != null)
                    commands.TryGetValue(name, out current);

                switch (type)
                {
                    case ControlType.Panel:
                        item.Control = new Grid();
                        break;
                    case ControlType.Label:
                        item.Control = label(text);
                        break;
                    case ControlType.Option:
                        ComboBox box = new ComboBox();
                        foreach (JSONData.JSONNode value in (List<object>)data["values"].data)
                            box.Items.Add((string)value.data);
                        box.SelectedItem = current;
                        box.SelectionChanged += (s, a) => change(name, (string)box.SelectedItem);
                        item.Control = row(text, box);
                        break;
                    case ControlType.TextBox:
                        TextBox textBox = new TextBox();
                        textBox.Text = current ?? "";
                        textBox.TextChanged += (s, a) => change(name, textBox.Text);
                        item.Control = row(text, textBox);
                        break;
                    case ControlType.Colorpicker:
                        Button colorButton = new Button();
                        colorButton.Width = 60;
                        if (current != null)
                            colorButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(current));
                        colorButton.Click += (s, a) =>
                        {
                            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
                            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                return;
                            Color color = Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                            colorButton.Background = new SolidColorBrush(color);
                            change(name, string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));
                        };
                        item.Control = row(text, colorButton);
                        break;
                    case ControlType.Filepicker:
                        Button fileButton = new Button();
                        fileButton.Content = current ?? "...";
                        fileButton.Click += (s, a) =>
                        {
                            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                            if (dialog.ShowDialog() != true)
                                return;
                            fileButton.Content = dialog.FileName;
                            change(name, dialog.FileName);
                        };
                        item.Control = row(text, fileButton);
                        break;
                }

                if (data.ContainsKey("depends"))
                {
                    Dictionary<string, JSONData.JSONNode> depends = (Dictionary<string, JSONData.JSONNode>)data["depends"].data;
                    ValueDependency dependency = new ValueDependency();
                    dependency.item = item;
                    dependency.name = (string)depends["name"].data;
                    dependency.value = (string)depends["value"].data;
                    valueDependencies.Add(dependency);

                    string now = null;
                    if (commands != null)
                        commands.TryGetValue(dependency.name, out now);
                    item.Control.IsEnabled = now == dependency.value;
                }

                return item;
            }

            private static Label label(string text)
            {
                Label label = new Label();
                label.Content = text;
                label.FontFamily = new FontFamily("Myriad Pro");
                label.FontSize = 14;
                label.Foreground = Brushes.White;
                return label;
            }

            /// <summary>
            /// The setting's text on the left and its control filling the rest.
            /// </summary>
            private static UIElement row(string text, Control control)
            {
                DockPanel row = new DockPanel();
                row.Margin = new Thickness(0, 2, 0, 2);
                Label caption = label(text);
                caption.Width = 160;
                row.Children.Add(caption);
                row.Children.Add(control);
                return row;
            }
        }
    }
}
