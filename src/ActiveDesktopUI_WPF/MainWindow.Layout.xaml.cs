/*
 * Lays out the main window for its current screen state whenever its size changes, scaling each
 * control from the window's ActualWidth and ActualHeight so the layout keeps its proportions.
 * Window_SizeChanged first stretches the two main grids and the split rectangle to full height. It
 * then switches on currentState (Initial, Main, Web or WebPreview) to place, size, show or hide
 * controls for that screen. Last, it sizes the wallpaper list in the left-hand column. Positions
 * that depend on other controls read their ActualWidth, ActualHeight or rendered position, which
 * WPF updates only after a layout pass, so those values come from the previous layout. The handler
 * shares currentState and the named XAML elements with the rest of the partial class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CyneNo;
using System.Windows.Threading;


namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Listens to SizeChanged event and resizes all children components.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resize gridExplorer and gridPreview
            if (this.gridExplorer != null)
            {
                // Every state gives both grids the full window height. Only the preview grid's
                // width and left margin are varied per state in the switch below.
                this.gridExplorer.Height = this.ActualHeight;
            }

            if (this.gridPreview != null)
            {
                this.gridPreview.Height = this.ActualHeight;
            }

            if (this.rectangleSplitPanel != null)
            {
                this.rectangleSplitPanel.Height = this.ActualHeight;
                // The split bar is 2.2% of the window width, e.g. 22 px at 1000 px wide. The
                // per-state margins below subtract half of this Width to centre the bar on a
                // dividing line.
                this.rectangleSplitPanel.Width = this.ActualWidth * 0.022;
            }

            // Each case reads only the current window size and the controls' last rendered sizes,
            // so a state's layout is applied only when this method runs. The default case changes
            // nothing, and only the shared block after the switch runs.
            switch (currentState)
            {
                case State.Initial:
                    if (this.rectangleSplitPanel != null)
                    {
                        // In the initial state the bar sits at the left edge and the preview grid
                        // covers the whole width with no offset.
                        this.rectangleSplitPanel.Margin = new Thickness(0);
                    }

                    if (this.gridPreview != null)
                    {
                        this.gridPreview.Width = this.ActualWidth;
                        this.gridPreview.Margin = new Thickness(0);
                    }


                    #region not sure why I messed with fonts and changed their size
                    // Resize top left buttons
                    if (this.labelActiveDesktopOrange != null)
                    {
                        // The orange title's font is 4% of the width (40 at 1000 px). Its top-left
                        // corner is inset 2% on each axis, e.g. (20, 12) in a 1000x600 window.
                        this.labelActiveDesktopOrange.FontSize = this.ActualWidth * 0.04;
                        this.labelActiveDesktopOrange.Margin = new Thickness(ActualWidth * 0.02, ActualHeight * 0.02, 0, 0);
                    }

                    if (this.labelVersionOrange != null)
                    {
                        labelVersionOrange.FontSize = this.ActualWidth * 0.017;
                        // Both sizes come from Utils.MeasureString on the labels as they are now,
                        // after the font size above is assigned. ActualWidth would still hold the
                        // previous layout's size.
                        Size silabelActiveDesktopOrange = CyneNo.Utils.MeasureString(labelActiveDesktopOrange);
                        Size silabelVersionOrange = CyneNo.Utils.MeasureString(labelVersionOrange);
                        // Right-aligns the version under the title: left = title left + title
                        // width − version width, and top = title top + 0.9 × title height. E.g. a
                        // title at left 20 with width 300 and a version width of 80 puts the
                        // version at left 240.
                        this.labelVersionOrange.Margin = new Thickness(labelActiveDesktopOrange.Margin.Left + silabelActiveDesktopOrange.Width - silabelVersionOrange.Width,
                            labelActiveDesktopOrange.Margin.Top + silabelActiveDesktopOrange.Height * 0.9, 0, 0);
                        this.labelVersionOrange.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelPreview != null)
                    {
                        // gridPreview.Height was set to ActualHeight at the top of the method, so
                        // this top margin is 16% of the window height.
                        this.labelPreview.Margin = new Thickness(ActualWidth * 0.04, this.gridPreview.Height * 0.16, 0, 0);
                        this.labelPreview.FontSize = this.ActualWidth * 0.024;
                        // The label gets its size and position but starts fully transparent. It is
                        // still made Visible, so changing its opacity alone is enough to show it.
                        this.labelPreview.Opacity = 0.0;
                        this.labelPreview.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelMyWallpapers != null)
                    {
                        // The wallpapers heading sits 0.5% of the width from the left and 16% of
                        // gridExplorer.Height down, the same top as labelPreview.
                        this.labelMyWallpapers.Margin = new Thickness(this.ActualWidth * 0.005, this.gridExplorer.Height * 0.16, 0, 0);
                        this.labelMyWallpapers.FontSize = this.ActualWidth * 0.024;
                        this.labelMyWallpapers.Opacity = 0.0;
                    }

                    if (this.labelMoreWallpapersButton != null)
                    {
                        this.labelMoreWallpapersButton.FontSize = this.ActualWidth * 0.02;
                        // A negative left margin equal to the control's own last rendered width
                        // places it just outside the left edge. It is also Hidden in this state.
                        this.labelMoreWallpapersButton.Margin = new Thickness(-labelMoreWallpapersButton.ActualWidth, this.ActualHeight * 0.06, 0, 0);
                        this.labelMoreWallpapersButton.Visibility = System.Windows.Visibility.Hidden;
                    }

                    // Resize more wallpapers button in the top left corner
                    ContentPresenter myButtonContentPresenter;
                    if (this.buttonMoreWallpapers != null)
                    {
                        this.buttonMoreWallpapers.FontSize = this.ActualWidth * 0.03;
                        // The ContentPresenter found inside the button gets a margin that nudges
                        // the content right by 0.2% and up by 0.8% of the width, e.g. (2, −8) at
                        // 1000 px.
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonMoreWallpapers);
                        myButtonContentPresenter.Margin = new Thickness(this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        // The chained assignment makes the button square, 4% of the width on each
                        // side (40x40 at 1000 px).
                        this.buttonMoreWallpapers.Width = this.buttonMoreWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonMoreWallpapers.Margin = new Thickness(-buttonMoreWallpapers.ActualWidth, ActualHeight * 0.06, 0, 0);
                        this.buttonMoreWallpapers.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelActiveDesktopBlue != null)
                    {
                        this.labelActiveDesktopBlue.FontSize = this.ActualWidth * 0.04;
                        // The blue title gets the same font size as the orange one but is parked
                        // off the left edge by its own rendered width.
                        this.labelActiveDesktopBlue.Margin = new Thickness(-labelActiveDesktopBlue.ActualWidth, ActualHeight * 0.02, 0, 0);
                    }

                    if (this.labelVersionBlue != null)
                    {
                        labelVersionBlue.FontSize = this.ActualWidth * 0.017;
                        // The blue version label is placed from the ActualWidth and ActualHeight
                        // of both labels, the sizes from the last layout pass. Its right edge
                        // lines up with the title's right edge, and its top is three quarters of
                        // the way down the title.
                        labelVersionBlue.Margin = new Thickness(labelActiveDesktopBlue.Margin.Left + labelActiveDesktopBlue.ActualWidth - labelVersionBlue.ActualWidth,
                            labelActiveDesktopBlue.Margin.Top + 3 * labelActiveDesktopBlue.ActualHeight / 4, 0, 0);
                        this.labelVersionBlue.Visibility = System.Windows.Visibility.Hidden;
                    }


                    if (this.buttonFacebook != null)
                    {
                        // This button is only hidden here. Its margin is set in the Main and Web
                        // cases.
                        this.buttonFacebook.Visibility = System.Windows.Visibility.Hidden;
                    }
                    #endregion


                    if (this.labelPreviewTitle != null)
                    {
                        // The preview title, the inner preview grid and the preview scroll viewer
                        // all start transparent here. The Main case sets each of them back to
                        // opacity 1.
                        this.labelPreviewTitle.Opacity = 0.0;
                    }

                    if (this.gridPreviewInner != null)
                    {
                        this.gridPreviewInner.Opacity = 0.0;
                    }

                    // Adjust horizontal scroll viewer in the gridExplorer
                    if (this.scrollViewerPreview != null)
                    {
                        this.scrollViewerPreview.Opacity = 0.0;
                    }

                    // Adjust Refresh Background and Play/Pause buttons in the bottom left corner
                    if (this.buttonRefreshBackground != null)
                    {
                        // The refresh and play/pause buttons sit 10 and 50 px from the left and
                        // 6.5% down in each state that sets them. They are Visible only in Main,
                        // and WebPreview leaves them untouched.
                        this.buttonRefreshBackground.Margin = new Thickness(10, ActualHeight * 0.065, 0, 0);
                        this.buttonRefreshBackground.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.buttonPlayPause != null)
                    {
                        this.buttonPlayPause.Margin = new Thickness(50, ActualHeight * 0.065, 0, 0);
                        this.buttonPlayPause.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                case State.Main:
                    // Resize vertical split panel
                    if (this.rectangleSplitPanel != null)
                    {
                        // Main splits the window 30/70. The bar's left margin is 30% of the width
                        // minus half its Width, so it is centred on that line, e.g. 300 − 11 = 289
                        // at 1000 px.
                        this.rectangleSplitPanel.Margin = new Thickness(this.ActualWidth * 0.3 - this.rectangleSplitPanel.Width / 2.0, 0, 0, 0);
                    }
                    if (this.gridPreview != null)
                    {
                        // The preview grid takes the right 70%, i.e. 700 px starting at x = 300 in
                        // a 1000 px window.
                        this.gridPreview.Width = this.ActualWidth * 0.7;
                        this.gridPreview.Margin = new Thickness(this.ActualWidth * 0.3, 0, 0, 0);
                    }


                    // Resize top left buttons
                    if (this.labelActiveDesktopOrange != null)
                    {
                        this.labelActiveDesktopOrange.FontSize = this.ActualWidth * 0.04;
                        // The orange title is centred on the quarter-width line using its last
                        // rendered width, e.g. 250 − 150 = 100 for a 300 px label at 1000 px.
                        this.labelActiveDesktopOrange.Margin = new Thickness(this.ActualWidth / 4 - this.labelActiveDesktopOrange.ActualWidth / 2,
                            ActualHeight * 0.02, 0, 0);
                        this.labelActiveDesktopOrange.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelVersionOrange != null)
                    {
                        labelVersionOrange.FontSize = this.ActualWidth * 0.017;
                        // As in Initial, both labels are measured after the version font size is
                        // assigned.
                        Size silabelActiveDesktopOrange = CyneNo.Utils.MeasureString(labelActiveDesktopOrange);
                        Size silabelVersionOrange = CyneNo.Utils.MeasureString(labelVersionOrange);
                        this.labelVersionOrange.Margin = new Thickness(labelActiveDesktopOrange.Margin.Left + silabelActiveDesktopOrange.Width - silabelVersionOrange.Width,
                            labelActiveDesktopOrange.Margin.Top + silabelActiveDesktopOrange.Height * 0.9, 0, 0);
                        this.labelVersionOrange.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelActiveDesktopBlue != null)
                    {
                        this.labelActiveDesktopBlue.FontSize = this.ActualWidth * 0.04;
                        // The blue title and its version label stay parked and hidden while the
                        // orange pair shows.
                        this.labelActiveDesktopBlue.Margin = new Thickness(-labelActiveDesktopBlue.ActualWidth, ActualHeight * 0.02, 0, 0);
                        this.labelActiveDesktopBlue.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.buttonFacebook != null)
                    {
                        // This button gets a fixed 30 px right margin and a 7% top margin and
                        // stays hidden in Main. The Web case sets the same margin and shows it.
                        this.buttonFacebook.Margin = new Thickness(0, ActualHeight * 0.07, 30, 0);
                        this.buttonFacebook.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelVersionBlue != null)
                    {
                        labelVersionBlue.FontSize = this.ActualWidth * 0.017;
                        labelVersionBlue.Margin = new Thickness(labelActiveDesktopBlue.Margin.Left + labelActiveDesktopBlue.ActualWidth - labelVersionBlue.ActualWidth,
                            labelActiveDesktopBlue.Margin.Top + 3 * labelActiveDesktopBlue.ActualHeight / 4, 0, 0);
                        this.labelVersionBlue.Visibility = System.Windows.Visibility.Hidden;
                    }


                    if (this.labelMyWallpapers != null)
                    {
                        // Same placement as in Initial, but now Visible. This case does not set
                        // Opacity.
                        this.labelMyWallpapers.Margin = new Thickness(this.ActualWidth * 0.005, this.gridExplorer.Height * 0.16, 0, 0);
                        this.labelMyWallpapers.FontSize = this.ActualWidth * 0.024;
                        this.labelMyWallpapers.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelPreview != null)
                    {
                        this.labelPreview.Margin = new Thickness(ActualWidth * 0.04, this.gridPreview.Height * 0.16, 0, 0);
                        this.labelPreview.FontSize = this.ActualWidth * 0.024;
                        this.labelPreview.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelMoreWallpapersButton != null)
                    {
                        this.labelMoreWallpapersButton.FontSize = this.ActualWidth * 0.02;
                        // The more-wallpapers label starts at 10% of the width and its button at
                        // 23.5%, both 6% down. At 1000 px the 40 px button spans 235 to 275, left
                        // of the split bar at 289.
                        this.labelMoreWallpapersButton.Margin = new Thickness(this.ActualWidth * 0.1, this.ActualHeight * 0.06, 0, 0);
                        this.labelMoreWallpapersButton.Visibility = System.Windows.Visibility.Visible;
                    }

                    // Resize more wallpapers button in the top left corner
                    if (this.buttonMoreWallpapers != null)
                    {
                        this.buttonMoreWallpapers.FontSize = this.ActualWidth * 0.03;
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonMoreWallpapers);
                        myButtonContentPresenter.Margin = new Thickness(this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        this.buttonMoreWallpapers.Margin = new Thickness(this.ActualWidth * 0.235, this.ActualHeight * 0.06, 0, 0);
                        this.buttonMoreWallpapers.Width = this.buttonMoreWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonMoreWallpapers.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelMyWallpapersButton != null)
                    {
                        this.labelMyWallpapersButton.FontSize = this.ActualWidth * 0.02;
                        // The my-wallpapers label and button are laid out here but kept Hidden at
                        // opacity 0. The Web case reuses these margins and makes them Visible
                        // without changing Opacity.
                        this.labelMyWallpapersButton.Margin = new Thickness(this.ActualWidth * 0.06, this.ActualHeight * 0.07, 0, 0);
                        this.labelMyWallpapersButton.Visibility = System.Windows.Visibility.Hidden;
                        this.labelMyWallpapersButton.Opacity = 0;
                    }

                    if (this.buttonMyWallpapers != null)
                    {
                        this.buttonMyWallpapers.FontSize = this.ActualWidth * 0.03;
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonMyWallpapers);
                        // Unlike the more-wallpapers button, this button's content is nudged 0.2%
                        // of the width to the left.
                        myButtonContentPresenter.Margin = new Thickness(-this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        this.buttonMyWallpapers.Margin = new Thickness(this.ActualWidth * 0.02, this.ActualHeight * 0.07, 0, 0);
                        this.buttonMyWallpapers.Width = this.buttonMyWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonMyWallpapers.Visibility = System.Windows.Visibility.Hidden;
                        this.buttonMyWallpapers.Opacity = 0;
                    }


                    // Adjust horizontal and vertical scroll viewers in the gridExplorer
                    if (this.scrollViewerMyWallpapers != null)
                    {
                        // Main shows the my-wallpapers list, whose size and position are set after
                        // the switch.
                        this.scrollViewerMyWallpapers.Visibility = System.Windows.Visibility.Visible;
                    }

                    // Resize gridPreviewInner and liveGateBig in gridPreview
                    if (this.gridPreviewInner != null
                        && this.liveGateBig != null)
                    {
                        // The inner preview is 64% of the window wide with a 0.54 height ratio,
                        // e.g. 640x345.6 at 1000 px.
                        this.gridPreviewInner.Width = this.ActualWidth * 0.64;
                        this.gridPreviewInner.Height = this.gridPreviewInner.Width * 0.54;
                        // Centres the inner grid within the preview grid after taking off half the
                        // split bar's rendered width, e.g. (700 − 11) / 2 − 320 = 24.5 at 1000 px
                        // wide.
                        this.gridPreviewInner.Margin = new Thickness((this.gridPreview.Width - this.rectangleSplitPanel.ActualWidth / 2.0) / 2 - this.gridPreviewInner.Width / 2, 0, 0, 0);

                        this.gridPreviewInner.Opacity = 1.0;
                        this.liveGateBig.Visibility = System.Windows.Visibility.Visible;

                        // liveGateBig is sized 20 px narrower than the inner grid (620 at 1000
                        // px). TopLimit gets the inner grid's current top in window coordinates
                        // plus 10.
                        liveGateBig.ResizeW(this.gridPreviewInner.Width - 20);
                        liveGateBig.TopLimit = this.gridPreviewInner.TransformToAncestor(this).Transform(new Point(0, 0)).Y + 10;
                    }

                    if (this.imagePreviewBig != null)
                    {
                        // In Main both the big image and liveGateBig are Visible. Web hides the
                        // image and collapses liveGateBig.
                        this.imagePreviewBig.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelPreviewTitle != null)
                    {
                        // The preview title sits at 25% of the width and 16% of the height, with
                        // the same font size as the section headings.
                        labelPreviewTitle.Margin = new Thickness(this.ActualWidth * 0.25, ActualHeight * 0.16, 0, 0);
                        labelPreviewTitle.FontSize = this.ActualWidth * 0.024;
                    }

                    // Adjust horizontal scroll viewer in the gridExplorer
                    if (this.scrollViewerPreview != null)
                    {
                        this.scrollViewerPreview.Opacity = 1.0;
                        // The viewer's top-left corner is mapped into window coordinates so its
                        // height reaches down to 35 px short of ActualHeight. E.g. a top at 400 in
                        // a 600 px window gives a height of 165.
                        Point scrollViewTopLeftCoordinate = this.scrollViewerPreview.TransformToAncestor(this).Transform(new Point(0, 0));
                        scrollViewerPreview.Height = ActualHeight - scrollViewTopLeftCoordinate.Y - 35;
                    }

                    if (this.labelPreviewTitle != null)
                    {
                        labelPreviewTitle.Opacity = 1.0;
                    }

                    if (this.buttonUseWallpaper != null)
                    {
                        // The use and clear buttons share a right margin of 3.5% of the width. Web
                        // collapses them, and WebPreview leaves them as they are.
                        this.buttonUseWallpaper.Margin = new Thickness(0, 0, ActualWidth * 0.035, 0);
                    }

                    if (this.buttonClearWallpaper != null)
                    {
                        this.buttonClearWallpaper.Margin = new Thickness(0, 0, ActualWidth * 0.035, 0);
                    }

                    if (this.scrollViewerWebWallpapers != null)
                    {
                        // The web wallpaper list is hidden in Main and is sized only in the Web
                        // case.
                        this.scrollViewerWebWallpapers.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.buttonRefreshBackground != null)
                    {
                        this.buttonRefreshBackground.Margin = new Thickness(10, ActualHeight * 0.065, 0, 0);
                        this.buttonRefreshBackground.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.buttonPlayPause != null)
                    {
                        this.buttonPlayPause.Margin = new Thickness(50, ActualHeight * 0.065, 0, 0);
                        this.buttonPlayPause.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
                case State.Web:
                    if (this.rectangleSplitPanel != null)
                    {
                        // Web moves the bar to the right edge, e.g. a left margin of 1000 − 22 =
                        // 978. The preview grid's left margin becomes the full width, so the grid
                        // starts past the right edge while keeping its previous Width.
                        this.rectangleSplitPanel.Margin = new Thickness(this.ActualWidth - this.rectangleSplitPanel.Width, 0, 0, 0);
                    }

                    if (this.gridPreview != null)
                    {
                        this.gridPreview.Margin = new Thickness(this.ActualWidth, 0, 0, 0);
                    }

                    if (this.labelActiveDesktopOrange != null)
                    {
                        // The orange header and the column headings and buttons are hidden, most
                        // also at opacity 0, so none of them remain on the Web screen.
                        this.labelActiveDesktopOrange.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelVersionOrange != null)
                    {
                        this.labelVersionOrange.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelPreview != null)
                    {
                        this.labelPreview.Visibility = System.Windows.Visibility.Hidden;
                        this.labelPreview.Opacity = 0;
                    }

                    if (this.labelMyWallpapers != null)
                    {
                        this.labelMyWallpapers.Visibility = System.Windows.Visibility.Hidden;
                        this.labelMyWallpapers.Opacity = 0;
                    }

                    if (this.labelMoreWallpapersButton != null)
                    {
                        this.labelMoreWallpapersButton.Visibility = System.Windows.Visibility.Hidden;
                        this.labelMoreWallpapersButton.Opacity = 0;
                    }

                    if (this.buttonMoreWallpapers != null)
                    {
                        this.buttonMoreWallpapers.Visibility = System.Windows.Visibility.Hidden;
                        this.buttonMoreWallpapers.Opacity = 0;
                    }

                    if (this.labelActiveDesktopBlue != null)
                    {
                        this.labelActiveDesktopBlue.FontSize = this.ActualWidth * 0.04;
                        // The blue title is centred on the half-width line using its last rendered
                        // width.
                        this.labelActiveDesktopBlue.Margin = new Thickness(this.ActualWidth / 2 - this.labelActiveDesktopBlue.ActualWidth / 2,
                            ActualHeight * 0.02, 0, 0);
                        this.labelActiveDesktopBlue.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelVersionBlue != null)
                    {
                        labelVersionBlue.FontSize = this.ActualWidth * 0.017;
                        // Same right-aligned rule as in the other cases. This is the one case that
                        // makes the blue version label Visible.
                        labelVersionBlue.Margin = new Thickness(labelActiveDesktopBlue.Margin.Left + labelActiveDesktopBlue.ActualWidth - labelVersionBlue.ActualWidth,
                            labelActiveDesktopBlue.Margin.Top + 3 * labelActiveDesktopBlue.ActualHeight / 4, 0, 0);
                        this.labelVersionBlue.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.buttonFacebook != null)
                    {
                        this.buttonFacebook.Margin = new Thickness(0, ActualHeight * 0.07, 30, 0);
                        this.buttonFacebook.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelMyWallpapersButton != null)
                    {
                        this.labelMyWallpapersButton.FontSize = this.ActualWidth * 0.02;
                        this.labelMyWallpapersButton.Margin = new Thickness(this.ActualWidth * 0.06, this.ActualHeight * 0.07, 0, 0);
                        this.labelMyWallpapersButton.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.buttonMyWallpapers != null)
                    {
                        this.buttonMyWallpapers.FontSize = this.ActualWidth * 0.03;
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonMyWallpapers);
                        myButtonContentPresenter.Margin = new Thickness(-this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        this.buttonMyWallpapers.Margin = new Thickness(this.ActualWidth * 0.02, this.ActualHeight * 0.07, 0, 0);
                        this.buttonMyWallpapers.Width = this.buttonMyWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonMyWallpapers.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelBackToMoreWallpapersButton != null)
                    {
                        // The back-to-more-wallpapers controls get the same geometry as the
                        // my-wallpapers controls (6% and 2% from the left, 7% down) but stay
                        // Hidden at opacity 0 here. WebPreview makes them Visible in the same
                        // spot.
                        this.labelBackToMoreWallpapersButton.FontSize = 0.02 * this.ActualWidth;
                        this.labelBackToMoreWallpapersButton.Margin = new Thickness((this.ActualWidth * 0.06), this.ActualHeight * 0.07, 0, 0);
                        this.labelBackToMoreWallpapersButton.Visibility = System.Windows.Visibility.Hidden;
                        this.labelBackToMoreWallpapersButton.Opacity = 0;
                    }

                    if (this.buttonBackToMoreWallpapers != null)
                    {
                        this.buttonBackToMoreWallpapers.FontSize = this.ActualWidth * 0.03;
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonBackToMoreWallpapers);
                        myButtonContentPresenter.Margin = new Thickness(-this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        this.buttonBackToMoreWallpapers.Margin = new Thickness(this.ActualWidth * 0.02, this.ActualHeight * 0.07, 0, 0);
                        this.buttonBackToMoreWallpapers.Width = this.buttonBackToMoreWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonBackToMoreWallpapers.Visibility = System.Windows.Visibility.Hidden;
                        this.buttonBackToMoreWallpapers.Opacity = 0;
                    }

                    // Adjust horizontal and vertical scroll viewers in the gridExplorer
                    if (this.scrollViewerMyWallpapers != null)
                    {
                        // The my-wallpapers list is hidden here, yet the block after the switch
                        // still sizes it.
                        this.scrollViewerMyWallpapers.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.scrollViewerWebWallpapers != null)
                    {
                        // The height below subtracts this top margin and a further 50 px.
                        this.scrollViewerWebWallpapers.Margin = new Thickness(0, this.ActualHeight * 0.2, 0, 0);
                        // At 600 px high the list starts 120 px down and is 600 − 120 − 50 = 430
                        // px tall. At 1000 px wide it is 950 px wide.
                        this.scrollViewerWebWallpapers.Width = this.ActualWidth * 0.95;
                        this.scrollViewerWebWallpapers.Height = this.ActualHeight - this.scrollViewerWebWallpapers.Margin.Top - 50;
                    }

                    if (this.imagePreviewBig != null)
                    {
                        this.imagePreviewBig.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.liveGateBig != null)
                    {
                        // The live preview is collapsed, and disconnect() is called on every
                        // resize while this state holds, not only on entering it.
                        this.liveGateBig.Visibility = System.Windows.Visibility.Collapsed;
                        this.liveGateBig.disconnect();
                    }

                    if (this.buttonUseWallpaper != null)
                    {
                        // Collapsed, unlike Hidden, also gives up the space these action buttons
                        // and the price panel take in their parent's layout.
                        this.buttonUseWallpaper.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.buttonClearWallpaper != null)
                    {
                        this.buttonClearWallpaper.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.buttonDownload != null)
                    {
                        this.buttonDownload.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.buttonBuy != null)
                    {
                        this.buttonBuy.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.buttonUpdate != null)
                    {
                        this.buttonUpdate.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.stackPanelPrice != null)
                    {
                        this.stackPanelPrice.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    if (this.buttonRefreshBackground != null)
                    {
                        this.buttonRefreshBackground.Margin = new Thickness(10, ActualHeight * 0.065, 0, 0);
                        this.buttonRefreshBackground.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.buttonPlayPause != null)
                    {
                        this.buttonPlayPause.Margin = new Thickness(50, ActualHeight * 0.065, 0, 0);
                        this.buttonPlayPause.Visibility = System.Windows.Visibility.Hidden;
                    }

                    break;
                case State.WebPreview:
                    // Resize vertical split panel
                    if (this.rectangleSplitPanel != null)
                    {
                        // WebPreview moves the split to 20%: at 1000 px the bar is at 200 − 11 =
                        // 189 and the preview grid is 800 px wide from x = 200.
                        this.rectangleSplitPanel.Margin = new Thickness(ActualWidth * 0.2 - rectangleSplitPanel.Width / 2.0, 0, 0, 0);
                    }

                    if (this.gridPreview != null)
                    {
                        this.gridPreview.Width = ActualWidth * 0.8;
                        this.gridPreview.Margin = new Thickness(0.2 * ActualWidth, 0, 0, 0);
                    }


                    // Resize top left buttons
                    if (this.labelActiveDesktopOrange != null)
                    {
                        // The orange title is centred on the third-width line (about 333 px at
                        // 1000 wide). The margin is computed before the font size is set, and it
                        // uses the width from the last layout.
                        this.labelActiveDesktopOrange.Margin = new Thickness(this.ActualWidth / 3 - this.labelActiveDesktopOrange.ActualWidth / 2,
                            ActualHeight * 0.02, 0, 0);
                        this.labelActiveDesktopOrange.FontSize = this.ActualWidth * 0.04;
                    }
                    if (this.labelActiveDesktopBlue != null)
                    {
                        this.labelActiveDesktopOrange.Visibility = System.Windows.Visibility.Visible;
                        // In this state the orange header shows and the blue title and version are
                        // hidden.
                        this.labelActiveDesktopBlue.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelVersionOrange != null)
                    {
                        this.labelVersionOrange.Visibility = System.Windows.Visibility.Visible;
                        labelVersionOrange.FontSize = this.ActualWidth * 0.017;
                        Size silabelActiveDesktopOrange = CyneNo.Utils.MeasureString(labelActiveDesktopOrange);
                        Size silabelVersionOrange = CyneNo.Utils.MeasureString(labelVersionOrange);
                        // Same right-aligned placement under the orange title as in Initial and
                        // Main, measured after the font change.
                        this.labelVersionOrange.Margin = new Thickness(labelActiveDesktopOrange.Margin.Left + silabelActiveDesktopOrange.Width - silabelVersionOrange.Width,
                            labelActiveDesktopOrange.Margin.Top + silabelActiveDesktopOrange.Height * 0.9, 0, 0);
                        this.labelVersionOrange.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelVersionBlue != null)
                    {
                        this.labelVersionBlue.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.buttonFacebook != null)
                    {
                        this.buttonFacebook.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if (this.labelBackToMoreWallpapersButton != null)
                    {
                        this.labelBackToMoreWallpapersButton.FontSize = 0.02 * this.ActualWidth;
                        this.labelBackToMoreWallpapersButton.Margin = new Thickness((this.ActualWidth * 0.06), this.ActualHeight * 0.07, 0, 0);
                        // The back label and button take the place of the my-wallpapers pair,
                        // which is hidden at opacity 0 just below.
                        this.labelBackToMoreWallpapersButton.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (this.buttonBackToMoreWallpapers != null)
                    {
                        this.buttonBackToMoreWallpapers.FontSize = this.ActualWidth * 0.03;
                        myButtonContentPresenter = Utils.FindVisualChild<ContentPresenter>(this.buttonBackToMoreWallpapers);
                        myButtonContentPresenter.Margin = new Thickness(-this.ActualWidth * 0.002, -this.ActualWidth * 0.008, 0, 0);
                        this.buttonBackToMoreWallpapers.Margin = new Thickness(this.ActualWidth * 0.02, this.ActualHeight * 0.07, 0, 0);
                        this.buttonBackToMoreWallpapers.Width = this.buttonBackToMoreWallpapers.Height = this.ActualWidth * 0.04;
                        this.buttonBackToMoreWallpapers.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (this.labelMyWallpapersButton != null)
                    {
                        this.labelMyWallpapersButton.Visibility = System.Windows.Visibility.Hidden;
                        this.labelMyWallpapersButton.Opacity = 0;
                    }

                    if (this.buttonMyWallpapers != null)
                    {
                        this.buttonMyWallpapers.Visibility = System.Windows.Visibility.Hidden;
                        this.buttonMyWallpapers.Opacity = 0;
                    }

                    if (this.gridPreviewInner != null)
                    {
                        // Only the inner grid's width changes here (72%, 720 px at 1000 wide), and
                        // this case leaves its Height alone. Centring gives (800 − 11) / 2 − 360 =
                        // 34.5.
                        gridPreviewInner.Width = ActualWidth * 0.72;
                        gridPreviewInner.Margin = new Thickness((this.gridPreview.Width - this.rectangleSplitPanel.ActualWidth / 2.0) / 2 - this.gridPreviewInner.Width / 2, 0, 0, 0);
                    }


                    if (this.buttonDownload != null)
                    {
                        // The download, buy and update buttons share a right margin of 4.5% of the
                        // width. The Web case collapses all three.
                        this.buttonDownload.Margin = new Thickness(0, 0, ActualWidth * 0.045, 0);
                    }

                    if (this.buttonBuy != null)
                    {
                        this.buttonBuy.Margin = new Thickness(0, 0, ActualWidth * 0.045, 0);
                    }

                    if (this.buttonUpdate != null)
                    {
                        this.buttonUpdate.Margin = new Thickness(0, 0, ActualWidth * 0.045, 0);
                    }
                    break;
                default:
                    break;
            }

            if (this.scrollViewerMyWallpapers != null)
            {
                // This runs for every state, including default. The list is 28% by 68% of the
                // window, 0.4% from the left and 25% down, e.g. 280x408 at (4, 150) in 1000x600.
                // It ends at x = 284, left of Main's split bar at 289.
                this.scrollViewerMyWallpapers.Width = this.ActualWidth * 0.28;
                this.scrollViewerMyWallpapers.Height = this.ActualHeight * 0.68;
                this.scrollViewerMyWallpapers.Margin = new Thickness(this.ActualWidth * 0.004, this.ActualHeight * 0.25, 0, 0);
            }
        }
    }
}
