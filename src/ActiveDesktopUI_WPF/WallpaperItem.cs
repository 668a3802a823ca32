/*
 * Builds one clickable list entry for a wallpaper, made of three layers in a single-cell Grid: a
 * stroked highlight rectangle, a bordered white card, and a small red badge. The card has two
 * columns: a preview image, and the title with a short description. Mouse handlers on the card
 * read the shared `selected` flag to pick the outline alpha, shrink the item while it is pressed,
 * and call the onClick callback on release. select and unselect set that flag and the outline,
 * setUpdate shows or hides the badge, and onResize, run on every size change, moves the badge to
 * the top-right corner.
 */
namespace ActiveDesktopUI_WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    class WallpaperItem : Grid
    {
        public enum RequestType { Local, Web };

        public Wallpaper wallpaper;

        /// <summary>
        /// Invoked only from the card's MouseUp handler, and only when the press began on the card
        /// without the pointer leaving it in between.
        /// </summary>
        private Action<WallpaperItem> onClick;

        /// <summary>
        /// Added to the outer grid rather than the card, so it is drawn over the card and placed by
        /// the margins set in onResize.
        /// </summary>
        private Grid updateGrid;
        private System.Windows.Shapes.Rectangle background;
        /// <summary>
        /// Read by the hover handlers, so the outline they set depends on whether select or
        /// unselect was called last.
        /// </summary>
        private bool selected;

        public WallpaperItem(Wallpaper w, RequestType type,
            double height, Action<WallpaperItem> onClick)
        {
            this.wallpaper = w;
            this.onClick = onClick;
            // One value serves as both the rectangle's stroke thickness and the border's padding,
            // so the inset card leaves exactly the stroke band visible; for example, height 100
            // gives an outer height of 110.
            double stroke = 5.0;

            this.Margin = new System.Windows.Thickness(1.0, 5, 2.0, 5);
            // The outer height adds one stroke width above and one below, the border's padding, so
            // the highlight rectangle behind the content has room to show around it.
            this.Height = height + 2 * stroke;
            this.Background = System.Windows.Media.Brushes.Transparent;

            // Set the Rectangle that goes behind the item
            System.Windows.Shapes.Rectangle background = new System.Windows.Shapes.Rectangle();
            // Only the stroke is ever visible, and it stays unset until a hover or select call
            // assigns a brush.
            background.Fill = System.Windows.Media.Brushes.Transparent;
            background.StrokeThickness = stroke;
            // Added before the border, so it renders beneath the card.
            this.Children.Add(background);

            Grid topGrid = new Grid();
            topGrid.Height = height;
            topGrid.Background = System.Windows.Media.Brushes.White;
            Border border = new Border();
            border.Padding = new Thickness(stroke);
            border.Child = topGrid;
            this.Children.Add(border);

            ColumnDefinition colDef1 = new ColumnDefinition();
            // Star widths 1 and 2 give the preview a third of the card width; for example, 300 px
            // splits into 100 and 200.
            colDef1.Width = new GridLength(1, GridUnitType.Star);
            topGrid.ColumnDefinitions.Add(colDef1);
            ColumnDefinition colDef2 = new ColumnDefinition();
            colDef2.Width = new GridLength(2, GridUnitType.Star);
            topGrid.ColumnDefinitions.Add(colDef2);

            #region Img
            Grid preview = new Grid();
            Grid.SetColumn(preview, 0);
            topGrid.Children.Add(preview);
            System.Windows.Shapes.Rectangle previewImage = new System.Windows.Shapes.Rectangle();
            previewImage.Margin = new Thickness(2, 0, 0, 0);
            previewImage.VerticalAlignment = VerticalAlignment.Stretch;
            previewImage.Stretch = System.Windows.Media.Stretch.Uniform;
            previewImage.Fill = new ImageBrush(w.PreviewSmall);
            // Row 1 is the middle of the 1:10:1 rows defined below, so a 120 px card gives the
            // image 100 px with 10 px gaps above and below.
            Grid.SetRow(previewImage, 1);
            preview.Children.Add(previewImage);
            // Gestiona los nombres de los elementos en el XAML
            previewImage.IsVisibleChanged += (s, a) =>
            {
                // Each check with FindName avoids registering a name that already exists or
                // unregistering one that is missing, since either call would throw; the key is
                // rebuilt from w.Count each time the handler runs.
                if (!previewImage.IsVisible 
                    && preview.FindName("ListItem" + w.Count + "PreviewSmall") != null)
                {
                    UnregisterName("ListItem" + w.Count + "PreviewSmall");
                }
                if (previewImage.IsVisible
                    && preview.FindName("ListItem" + w.Count + "PreviewSmall") == null)
                {
                    RegisterName("ListItem" + w.Count + "PreviewSmall", previewImage);
                }
            };
            RowDefinition rowDef1 = new RowDefinition();
            rowDef1.Height = new GridLength(1, GridUnitType.Star);
            preview.RowDefinitions.Add(rowDef1);
            RowDefinition rowDef2 = new RowDefinition();
            rowDef2.Height = new GridLength(10, GridUnitType.Star);
            preview.RowDefinitions.Add(rowDef2);
            RowDefinition rowDef3 = new RowDefinition();
            rowDef3.Height = new GridLength(1, GridUnitType.Star);
            preview.RowDefinitions.Add(rowDef3);
            #endregion

            #region Info
            Grid info = new Grid();
            Grid.SetColumn(info, 1);
            topGrid.Children.Add(info);
            Label title = new Label();
            title.FontSize = 14;
            title.FontStyle = FontStyles.Italic;
            title.FontFamily = new FontFamily("Myriad Pro");
            title.Foreground = new SolidColorBrush(
                                    System.Windows.Media.Color.FromRgb(103, 103, 103));

            title.Content = w.Title;
            info.Children.Add(title);
            Grid.SetRow(title, 0);
            // Gestiona los nombres de los elementos en el XAML
            title.IsVisibleChanged += (s, a) =>
            {
                if (!title.IsVisible 
                    && info.FindName("ListItem" + w.Count + "Title") != null)
                {
                    UnregisterName("ListItem" + w.Count + "Title");
                }
                if (title.IsVisible
                    && info.FindName("ListItem" + w.Count + "Title") == null)
                {
                    RegisterName("ListItem" + w.Count + "Title", title);
                }
            };

            System.Windows.Controls.TextBlock description = new TextBlock();
            description.VerticalAlignment = VerticalAlignment.Center;
            description.FontSize = 13;
            description.FontStyle = FontStyles.Italic;
            description.FontWeight = FontWeights.Light;
            description.FontFamily = new FontFamily("Myriad Pro");
            description.Foreground = new SolidColorBrush(
                                        System.Windows.Media.Color.FromRgb(103, 103, 103));

            description.Text = w.ShortDescription;
            description.TextWrapping = TextWrapping.WrapWithOverflow;
            info.Children.Add(description);
            Grid.SetRow(description, 1);
            // Gestiona los nombres de los elementos en el XAML
            description.IsVisibleChanged += (s, a) =>
            {
                if (!description.IsVisible 
                    && info.FindName("ListItem" + w.Count + "Desc") != null)
                {
                    UnregisterName("ListItem" + w.Count + "Desc");
                }
                if (description.IsVisible
                    && info.FindName("ListItem" + w.Count + "Desc") == null)
                {
                    RegisterName("ListItem" + w.Count + "Desc", description);
                }
            };
            #endregion

            #region Update icon
            // Fixed 20×20 size; onResize relies on ActualWidth also being the height.
            updateGrid = new Grid();
            double updateSize = 20;
            updateGrid.Width = updateGrid.Height = updateSize;
            System.Windows.Shapes.Ellipse updateEllipse = new System.Windows.Shapes.Ellipse();
            updateEllipse.Fill = System.Windows.Media.Brushes.Red;
            Label updateNumber = new Label();
            updateNumber.FontSize = 12;
            updateNumber.FontFamily = new FontFamily("Myriad Pro");
            updateNumber.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
            updateNumber.Content = "1";
            updateNumber.FontWeight = FontWeights.Light;
            updateNumber.Margin = new Thickness(2.2, -3, 0, 0);
            updateGrid.Children.Add(updateEllipse);
            updateGrid.Children.Add(updateNumber);
            Grid.SetColumn(updateGrid, 1);
            // Hidden until setUpdate(true).
            updateGrid.Visibility = System.Windows.Visibility.Collapsed;
            this.Children.Add(updateGrid);
            #endregion

            // Receives the local rectangle because the background field is not assigned until the
            // end of the constructor.
            Ev_ItemWallpaperClick(this, topGrid, background);

            switch (type)
            {
                case RequestType.Local:
                    break;
                case RequestType.Web:
                    // Replaces the local small preview set earlier with an image loaded from the
                    // URL. BitmapImage fetches it asynchronously, and an invalid URL string makes
                    // the Uri constructor throw.
                    BitmapImage img = new BitmapImage(new Uri(w.WebPreviewURL));
                    img.DownloadCompleted += (s, a) => { };
                    previewImage.Fill = new ImageBrush(img);
                    break;
            }
            // The badge's position depends on the item's actual size, so it is recomputed after
            // every layout change.
            SizeChanged += (e, a) => onResize();

            this.background = background;
        }

        /// <summary>
        /// Gestiona los eventos de la ventana añadida como opción 
        /// más a escoger dentro de la lista 
        /// </summary>
        private void Ev_ItemWallpaperClick(WallpaperItem item, Grid topGrid, 
            System.Windows.Shapes.Rectangle background)
        {
            // Captured by all four handlers below, so one press is tracked per item from MouseDown
            // through MouseUp or MouseLeave.
            bool clicking = false;
            // Shrinks the item by 2% around its centre while pressed.
            double scaleFactor = 0.98;
            // Hover effect
            topGrid.MouseEnter += (e, a) =>
            {
                // Hovering uses alpha 100 when the item is unselected and 200 when it is selected;
                // the colour is otherwise the same as in select.
                if (!selected)
                {
                    background.Stroke = new SolidColorBrush(Color.FromArgb(100, 17, 137, 194));
                }
                else
                {
                    background.Stroke = new SolidColorBrush(Color.FromArgb(200, 17, 137, 194));
                }
            };
            topGrid.MouseLeave += (e, a) =>
            {
                if (!selected)
                {
                    background.Stroke = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    background.Stroke = new SolidColorBrush(Color.FromArgb(150, 17, 137, 194));
                }
                // Leaving while pressed cancels the click: clearing the flag means a later MouseUp
                // will not call onClick, and the scale is restored.
                if (clicking)
                {
                    clicking = false;
                    // The centre is taken from the current ActualWidth and ActualHeight, so the
                    // shrink stays centred whatever size the item has.
                    item.RenderTransform = new ScaleTransform(
                        1, 1, item.ActualWidth / 2, item.ActualHeight / 2);
                }
            };

            // Reduce el tamaño del item al pulsar
            topGrid.MouseDown += (e, a) =>
            {
                clicking = true;
                item.RenderTransform = new ScaleTransform(scaleFactor, scaleFactor,
                    item.ActualWidth / 2, item.ActualHeight / 2);
            };

            // Devuelve el estado orginal y llama a onClick
            topGrid.MouseUp += (e, a) =>
            {
                // The scale is reset whether or not a click is reported.
                if (clicking)
                {
                    onClick.Invoke(this);
                }
                clicking = false;
                item.RenderTransform = new ScaleTransform(1, 1,
                        item.ActualWidth / 2, item.ActualHeight / 2);
            };
        }

        /// <summary>
        /// Resalta el item actual
        /// </summary>
        public void select()
        {
            // Alpha 150 matches the outline MouseLeave restores for a selected item, so the look
            // stays the same after hovering. Only this item's state changes.
            this.background.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(150, 17, 137, 194));
            selected = true;
        }

        /// <summary>
        /// Le quita el "highlight" al item actual
        /// </summary>
        public void unselect()
        {
            // Clears the outline and the flag, so hover effects go back to the unselected alpha.
            this.background.Stroke = System.Windows.Media.Brushes.Transparent;
            selected = false;
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the hidden badge takes no layout space.
        /// </summary>
        public void setUpdate(bool value)
        {
            if (value)
            {
                updateGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                updateGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void onResize()
        {
            // For a 300×110 item the margin is (280, -90, 0, 0). Centred in its cell, the 20 px
            // badge lands at x = 280 + (20 − 20)/2 = 280 and y = −90 + (200 − 20)/2 = 0, which is
            // the top-right corner.
            updateGrid.Margin = new Thickness(
                this.ActualWidth - updateGrid.ActualWidth,
                -this.ActualHeight + updateGrid.ActualWidth,
                0, 0
            );
        }
    }
}
