/*
 * Builds a flat button whose default chrome is replaced by a template of a filled Rectangle under
 * a centered ContentPresenter. The template has no triggers, so hover colors come only from the
 * MouseEnter and MouseLeave handlers, which look up the Rectangle and swap its fill; clicks call
 * the supplied action.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using CyneNo;

namespace ActiveDesktopUI_WPF
{
    class SquareButton : Button
    {
        private Color defaultColor = Color.FromRgb(92, 184, 225);
        private Color defaultColorHover = Color.FromRgb(67, 116, 163);

        public SquareButton(double width, double height, String content, Action onClick, Color? color = null, Color? colorHover = null) : base()
        {
            // The overrides must be applied before the template below reads defaultColor, or the
            // initial fill would ignore them.
            if (color != null)
                defaultColor = (Color)color;

            if (colorHover != null)
                defaultColorHover = (Color) colorHover;

            // Size
            this.Width = width;
            this.Height = height;

            this.Content = content;

            // Font
            this.FontFamily = new FontFamily("Myriad Pro");
            this.FontWeight = FontWeights.Light;
            this.FontStyle = FontStyles.Italic;

            /* LOOKS */
            //Base line ControlTemplate: (grid, 2 childeren)
            // 1: a rectangle
            // 2: a content presenter
            ControlTemplate template = new ControlTemplate(typeof(Button));

            //Root: grid
            var rootElement = new FrameworkElementFactory(typeof(Grid));

            //1: Rectangle
            var backgroundRectangle = new FrameworkElementFactory(typeof(Rectangle));
            // Sets the initial fill; the hover handlers change the fill on the created Rectangle
            // rather than changing the template.
            backgroundRectangle.SetValue(Rectangle.FillProperty, new SolidColorBrush(defaultColor));
            rootElement.AppendChild(backgroundRectangle);

            //2: ContentPresenter for button content
            var contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            // TemplateBinding shows the button's own Content, the string set above, inside the
            // template.
            contentPresenter.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            contentPresenter.SetValue(ContentPresenter.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            contentPresenter.SetValue(ContentPresenter.VerticalAlignmentProperty, VerticalAlignment.Center);
            contentPresenter.SetValue(ContentPresenter.MarginProperty, new Thickness(0));
            rootElement.AppendChild(contentPresenter);

            //Add it
            template.VisualTree = rootElement;
            this.Template = template;
            // Text color
            this.Foreground = Brushes.White;

            // MouseEnter
            this.MouseEnter += delegate (object e, MouseEventArgs a)
            {
                // The lookup happens at event time because the Rectangle exists only once the
                // template has been applied to this button.
                Rectangle rectangle =  this.FindVisualChild<Rectangle>();
                rectangle.Fill = new SolidColorBrush(defaultColorHover);
            };

            // MouseLeave
            this.MouseLeave += delegate (object e, MouseEventArgs a)
            {
                Rectangle rectangle = this.FindVisualChild<Rectangle>();
                rectangle.Fill = new SolidColorBrush(defaultColor);
            };

            this.Click += delegate (Object e, RoutedEventArgs a)
            {
                // The action takes no arguments, so callers capture any state they need; anything
                // it throws surfaces from the Click event.
                onClick();
            };
        }

        public Grid InnerGrid{
            // Looked up through FindVisualChild on every access; the Grid is the template root
            // built in the constructor.
            get { return this.FindVisualChild<Grid>(); }
        }
    }
}
