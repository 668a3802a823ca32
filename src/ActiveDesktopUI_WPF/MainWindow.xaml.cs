/*
 * Code-behind for the main window. It builds the window's extra buttons and labels in code and
 * turns a wallpaper's JSON settings description into a tree of setting controls. It also fills the
 * details panel from the same kind of JSON and fetches wallpaper listings and single-wallpaper
 * details through JSONRequest. A separate background process is started, stopped, resumed and told
 * to close its settings by sending short command strings through SettingsManagerClient on
 * Strings.pipeName. The fields hold state shared by these methods: the big LiveGate preview, the
 * selected wallpaper, the local wallpaper list and a somethingWrong flag. Once that flag is set,
 * the live preview is no longer attached or detached. init must run first, because every other
 * method relies on the controls it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.IO;
using CyneNo;
using JSONData = CyneNo.JSONParser.JSONData;

using Constants;

using System.Threading;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only set back to false here, when contractWallpaperSettings closes the settings panel.
        /// </summary>
        private bool wallpaperSettingsExpanded = false;

        State currentState;

        /// <summary>
        /// Filled elsewhere; getLocalWallpaper walks it and throws if it is still null.
        /// </summary>
        List<Wallpaper> localWallpapers = null;
        Wallpaper selectedWallpaper = null;
        Gallery webGallery = null;

        LiveGate liveGateBig;

        SquareButton buttonUseWallpaper;
        SquareButton buttonClearWallpaper;
        SquareButton buttonBuy;
        SquareButton buttonDownload;
        SquareButton buttonUpdate;

        RefreshButton buttonRefreshBackground;
        PlayPauseButton buttonPlayPause;
        FacebookButton buttonFacebook;

        RefreshButton buttonRefreshWeb;

        /// <summary>
        /// Holds the raw response from the most recent loadWebWallpaper call, even when that
        /// response reported an error.
        /// </summary>
        private string rawJSON = "";

        /// <summary>
        /// Set when a panel child in the settings JSON fails to build. From then on
        /// createLiveGateBig and clearLiveGateBig return at once. No code shown here clears it
        /// again.
        /// </summary>
        bool somethingWrong = false;

        public MainWindow()
        {
            // DPI awareness has to be set before InitializeComponent creates the window, so that
            // Windows does not bitmap-scale it. Ev_OnInstall runs only after init has created the
            // buttons and wired the events.
            SetProcessDPIAware();
            InitializeComponent();
            init();

            Ev_OnInstall();
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        static extern int SetProcessDPIAware();

        private void init()
        {
            // ! Initial state
            currentState = State.Initial;

            // Set labels' content
            labelActiveDesktopOrange.Content = Strings.appName;
            // All visible text comes from Strings, so labels are set in code rather than in XAML.
            labelMyWallpapers.Content = Strings.myWallpapers;
            labelPreview.Content = Strings.preview;
            labelVersionOrange.Content = Strings.vVersion;
            labelVersionBlue.Content = Strings.vVersion;
            labelMoreWallpapersButton.Content = Strings.moreWallpapers;
            labelMyWallpapersButton.Content = Strings.myWallpapersLabelButton;
            labelBackToMoreWallpapersButton.Content = Strings.back;

            // Hide some controls for styling purpouses
            labelMyWallpapers.Visibility = Visibility.Hidden;
            // These start hidden; the event handlers attached below show or hide them as the view
            // changes.
            labelMoreWallpapersButton.Visibility = Visibility.Hidden;
            buttonMoreWallpapers.Visibility = Visibility.Hidden;

            labelActiveDesktopBlue.Visibility = Visibility.Hidden;
            labelVersionBlue.Visibility = Visibility.Hidden;
            labelMyWallpapersButton.Visibility = Visibility.Hidden;
            buttonMyWallpapers.Visibility = Visibility.Hidden;
            labelBackToMoreWallpapersButton.Visibility = Visibility.Hidden;
            buttonBackToMoreWallpapers.Visibility = Visibility.Hidden;

            // Attach events
            Ev_ButtonMyWallpapers();
            // Attaches the click handlers for the navigation buttons and the blue title label
            // defined in XAML.
            Ev_ButtonMoreWallpapers();
            Ev_ButtonBackToMoreWallpapers();
            Ev_LabelActiveDesktopBlue();

            // Create explorer's top buttons

            // - buttonRefreshBackground
            if (buttonRefreshBackground == null)
            {
                // Each top explorer button is created only when its field is still null, so
                // running init again does not add a second copy to gridExplorer. The first
                // argument is the button size.
                buttonRefreshBackground = new RefreshButton(
                30,
                Ev_ButtonRefreshBackground()
                );
                buttonRefreshBackground.HorizontalAlignment = HorizontalAlignment.Left;
                buttonRefreshBackground.VerticalAlignment = VerticalAlignment.Top;

                Grid.SetRow(buttonRefreshBackground, 0);
                gridExplorer.Children.Add(buttonRefreshBackground);
            }

            // - buttonPlayPause
            if (buttonPlayPause == null)
            {
                buttonPlayPause = new PlayPauseButton(
                30,
                Ev_ButtonPlayPause(),
                PlayPauseButton.State.PLAYING
                );
                buttonPlayPause.HorizontalAlignment = HorizontalAlignment.Left;
                buttonPlayPause.VerticalAlignment = VerticalAlignment.Top;

                Grid.SetRow(buttonPlayPause, 0);
                gridExplorer.Children.Add(buttonPlayPause);
            }

            // - buttonFacebook
            if (buttonFacebook == null)
            { 
                // Aligned right, while the refresh and play/pause buttons sit on the left of the
                // same top row.
                buttonFacebook = new FacebookButton(
                30,
                Ev_ButtonFacebook()
                );
                buttonFacebook.HorizontalAlignment = HorizontalAlignment.Right;
                buttonFacebook.VerticalAlignment = VerticalAlignment.Top;

                Grid.SetRow(buttonFacebook, 0);
                gridExplorer.Children.Add(buttonFacebook);
            }

            // Create buttons that sit in preview
            buttonUseWallpaper = new SquareButton(
                92,
                34,
                Strings.useWallpaper,
                Ev_ButtonUseWallpaper()
                );
            // Its template parts exist only once the button has loaded. The handler left-aligns
            // the caption with a 5px gap and adds a ">>" label on the right. It then collapses the
            // button, so it stays hidden until something else shows it.
            buttonUseWallpaper.Loaded += (object s, RoutedEventArgs e) =>
                {
                    ContentPresenter cp = Utils.FindVisualChild<ContentPresenter>(buttonUseWallpaper.InnerGrid);
                    cp.HorizontalAlignment = HorizontalAlignment.Left;
                    cp.Margin = new Thickness(5, 0, 0, 0);

                    Label temp = new Label();
                    temp.Content = ">>";
                    temp.VerticalAlignment = VerticalAlignment.Center;
                    temp.HorizontalAlignment = HorizontalAlignment.Right;
                    temp.FontStretch = FontStretches.Condensed;
                    temp.FontFamily = new FontFamily("Myriad Pro");
                    temp.FontWeight = FontWeights.Light;
                    temp.Foreground = Brushes.White;
                    temp.Width = 25;
                    // Stretches the ">>" glyph 2.5 times vertically around y = 14, roughly the
                    // centre of the 34px-high button, so it grows up and down evenly.
                    temp.RenderTransform = new ScaleTransform(1, 2.5, 0, 14);

                    buttonUseWallpaper.InnerGrid.Children.Add(temp);

                    buttonUseWallpaper.Visibility = Visibility.Collapsed;
            };
            buttonUseWallpaper.HorizontalAlignment = HorizontalAlignment.Right;
            buttonUseWallpaper.VerticalAlignment = VerticalAlignment.Bottom;
            buttonUseWallpaper.Margin = new Thickness(0, 0, 5, 0);
            Grid.SetRow(buttonUseWallpaper, 0);
            gridPreview.Children.Add(buttonUseWallpaper);

            // The five preview buttons share one spot: bottom-right of row 0 with a 5px right
            // margin. Only their Visibility decides which one shows. Clear starts Hidden; the rest
            // start Collapsed.
            buttonClearWallpaper = new SquareButton(
                92,
                34,
                Strings.clearWallpaper,
                Ev_ButtonClearWallpaper()
                );
            {
                buttonClearWallpaper.HorizontalAlignment = HorizontalAlignment.Right;
                buttonClearWallpaper.VerticalAlignment = VerticalAlignment.Bottom;
                buttonClearWallpaper.Margin = new Thickness(0, 0, 5, 0);
                Grid.SetRow(buttonClearWallpaper, 0);
                buttonClearWallpaper.Visibility = Visibility.Hidden;
                gridPreview.Children.Add(buttonClearWallpaper);
            }

            buttonDownload = new SquareButton(
                92,
                34,
                Strings.download,
                Ev_ButtonDownload()
                );
            {
                buttonDownload.HorizontalAlignment = HorizontalAlignment.Right;
                buttonDownload.VerticalAlignment = VerticalAlignment.Bottom;
                buttonDownload.Margin = new Thickness(0, 0, 5, 0);
                Grid.SetRow(buttonDownload, 0);
                buttonDownload.Visibility = Visibility.Collapsed;
                gridPreview.Children.Add(buttonDownload);
            }
            
            buttonBuy = new SquareButton(
                92,
                34,
                Strings.buy,
                Ev_ButtonBuy()
                );
            {
                buttonBuy.HorizontalAlignment = HorizontalAlignment.Right;
                buttonBuy.VerticalAlignment = VerticalAlignment.Bottom;
                buttonBuy.Margin = new Thickness(0, 0, 5, 0);
                Grid.SetRow(buttonBuy, 0);
                buttonBuy.Visibility = Visibility.Collapsed;
                gridPreview.Children.Add(buttonBuy);
            }

            // Unlike the other preview buttons, Update is given its own pair of green colours.
            buttonUpdate = new SquareButton(
                92,
                34,
                Strings.update,
                Ev_ButtonUpdate(),
                Color.FromRgb(146, 205, 0),
                Color.FromRgb(140, 197, 0)
                );
            {
                buttonUpdate.HorizontalAlignment = HorizontalAlignment.Right;
                buttonUpdate.VerticalAlignment = VerticalAlignment.Bottom;
                buttonUpdate.Margin = new Thickness(0, 0, 5, 0);
                Grid.SetRow(buttonUpdate, 0);
                buttonUpdate.Visibility = Visibility.Collapsed;
                gridPreview.Children.Add(buttonUpdate);
            }

            // Program has been restarted without Window closing at all
            if(IsLoaded)
            {
                // Loaded does not fire again for a window that is already loaded, so the handler
                // is called directly when init runs a second time.
                Console.WriteLine("second time load");
                Window_Loaded(null, null);
            }

            // Create custom LiveGate instance
            liveGateBig = new LiveGate();
            liveGateBig.Visibility = Visibility.Hidden;
            // The division uses 100.0, which gives 0.54. Writing 54 / 100 in integer arithmetic
            // would give 0.
            liveGateBig.Scale = 54 / 100.0;

            // Web gallary instance
            webGallery = new Gallery();

            // Clicking it simply re-enters State.Web, which retries the web view. The -60 top
            // margin lifts it above the explorer's centre. It starts hidden.
            buttonRefreshWeb = new RefreshButton(
                45,
                () => 
                {
                    changeState(State.Web);
                }
                );
            buttonRefreshWeb.HorizontalAlignment = HorizontalAlignment.Center;
            buttonRefreshWeb.VerticalAlignment = VerticalAlignment.Center;
            buttonRefreshWeb.Margin = new Thickness(0, -60, 0, 0);
            gridExplorer.Children.Add(buttonRefreshWeb);
            buttonRefreshWeb.Visibility = Visibility.Hidden;

            // Attaches the scroll handler for the local wallpaper list last, after all controls
            // exist.
            Ev_ScrollViewerMyWallpapersScroll();

        }

        /// <summary>
        /// Builds one SettingItem from a JSON node shaped like { "type": {...} }. Only the
        /// dictionary's first key is read and used as the control type; any further keys are
        /// ignored. Panels recurse into their "content" array. Every other type is created by
        /// SettingItem.ControlFactory, which receives the commands map. An unknown key gives a
        /// placeholder item with a bare UIElement, so a parent panel still gives it a row.
        /// </summary>
        private SettingItem getUITree(JSONData.JSONNode root, Dictionary<string, string> commands)
        {
            SettingItem item = null;

            Dictionary<string, JSONData.JSONNode> jDict = (Dictionary<string, JSONData.JSONNode>)root.data;
            string key = jDict.Keys.ElementAt(0);

            switch (key)
            {
                case "panel":
                    // Read before the panel is created, so a panel without a "content" array
                    // throws here, outside every try block, to the caller.
                    List<object> jContent = (List<object>)((Dictionary<string, JSONData.JSONNode>)jDict[key].data)["content"].data;
                    try
                    {
                        // The panel is created with null commands; only leaf controls receive the
                        // commands map. A NotImplementedException from the factory is only logged,
                        // which leaves item null.
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.Panel,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            null
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }

                    // Recursivelly go for other SettingItems inside current panel.
                    int gridRow = 0;
                    // Each child gets a new grid row, in JSON order: the first child goes in row
                    // 0, the second in row 1, and so on.
                    foreach (JSONData.JSONNode node in jContent)
                    {
                        SettingItem childItem = null;
                        try
                        {
                            childItem = getUITree(node, commands);
                            childItem.Parent = item;
                            item.Children.Add(childItem);
                            
                            // Row Factory
                            ((Grid)item.Control).RowDefinitions.Add(new RowDefinition());
                            UIElement control = childItem.Control;

                            Grid.SetRow(control, gridRow++);

                            ((Grid)item.Control).Children.Add(control);
                        }
                        catch(Exception e)
                        {
                            // A failing child does not stop the loop; the remaining children are
                            // still tried. The live preview is disconnected and the preview border
                            // emptied, and a corrupted-metadata popup is added to the explorer for
                            // each failure. Setting somethingWrong then stops createLiveGateBig
                            // from attaching the preview again.
                            liveGateBig.disconnect();
                            somethingWrong = true;
                            borderGridPreviewInner.Child = null;
                            List<Inline> message = new List<Inline>();
                            message.Add(new Run("-The wallpaper metadata has been corrupted\n"));

                            PopupError popup = new PopupError(
                                this,
                                message
                                );

                            popup.show();
                            gridExplorer.Children.Add(popup);
                            Utils.Log(e.ToString());
                        }
                    }                    

                    break;
                case "option":
                    try
                    {
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.Option,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            commands
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }
                    break;
                case "label":
                    try
                    {
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.Label,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            commands
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }
                    break;
                case "textbox":
                    try
                    {
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.TextBox,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            commands
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }
                    break;
                case "colorpicker":
                    try
                    {
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.Colorpicker,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            commands
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }
                    break;
                case "filepicker":
                    try
                    {
                        item = SettingItem.ControlFactory.create(
                            SettingItem.ControlFactory.ControlType.Filepicker,
                            (Dictionary<string, JSONData.JSONNode>)jDict[key].data,
                            commands
                            );
                    }
                    catch (NotImplementedException e)
                    {
                        Utils.Log(e.ToString());
                    }
                    break;
                default:
                    // Placeholder for unknown types, so the caller can always read item.Control
                    // without a null check here.
                    item = new SettingItem();
                    item.Control = new UIElement();
                    break;
            }

            return item;
        }

        /// <summary>
        /// Clears the settings controls and tells the background process to close its settings. It
        /// also resets the value dependencies SettingItem keeps across controls, so a new settings
        /// tree starts clean.
        /// </summary>
        private void contractWallpaperSettings()
        {
            gridWallpaperSettings.Children.Clear();
            SettingsManagerClient client = new SettingsManagerClient(Strings.pipeName);
            client.Send("_closesettings", "");

            wallpaperSettingsExpanded = false;
            SettingItem.clearValueDependencies();
        }
        
        /// <summary>
        /// Only a Win32Exception, such as a missing executable, is caught: the optional onError
        /// callback runs first and then the error is logged. Any other exception from Process.Start
        /// reaches the caller.
        /// </summary>
        private void startBackgroundProcess(Action onError = null)
        {
            ProcessStartInfo start = new ProcessStartInfo(Strings.backgroundProcessPath);
            start.WorkingDirectory = Strings.backgroundProcessDir;
            start.CreateNoWindow = true;
            try { Process.Start(start); }
            catch (Win32Exception e) 
            {
                if(onError != null) onError();
                Utils.Log(e.ToString());
            }
        }

        /// <summary>
        /// Sends one "_shutdown" per running process with the background process name. With no such
        /// process nothing is sent; with two, the command goes twice over the same pipe name. The
        /// Process objects themselves are not used.
        /// </summary>
        private void stopBackgroundProcess()
        {
            Process[] proc = Process.GetProcessesByName(Strings.backgroundProcessName);

            foreach (Process p in proc)
            {
                SettingsManagerClient client = new SettingsManagerClient(Strings.pipeName);
                client.Send("_shutdown", "");
            }
        }      

        /// <summary>
        /// The preview is 20px narrower than the inner grid, and its TopLimit follows the grid's
        /// top margin. It is reparented and reconnected only when it is not already the border's
        /// child, so calling this again does not reconnect.
        /// </summary>
        private void createLiveGateBig()
        {
            if (somethingWrong) return;
            liveGateBig.Width = gridPreviewInner.ActualWidth - 20;
            liveGateBig.TopLimit = gridPreviewInner.Margin.Top;
            liveGateBig.Visibility = Visibility.Visible;
            
            if (borderGridPreviewInner.Child != liveGateBig)
            {
                borderGridPreviewInner.Child = liveGateBig;
                liveGateBig.reconnect();
            }
        }

        /// <summary>
        /// Puts the static preview image back into the border. The disconnect runs on a new thread
        /// so the UI thread does not wait for it.
        /// </summary>
        private void clearLiveGateBig()
        {
            if (somethingWrong) return;
            liveGateBig.Visibility = Visibility.Hidden;
            borderGridPreviewInner.Child = imagePreviewBig;

            new Thread(() => { liveGateBig.disconnect(); }).Start();
        }

        private void createLiveGateSmall()
        {

        }

        /// <summary>
        /// Rebuilds the details panel from a settings description. When data is given it is parsed
        /// directly. Otherwise the file named by "settingsdescription" in the selected wallpaper's
        /// config.json is read. selectedWallpaper.Path is read before the try block, so a null
        /// selectedWallpaper throws to the caller even when data is passed.
        /// </summary>
        private void updateWallpaperDetails(string data = null)
        {
            clearWallpaperDetails();

            Label lDetails = new Label();
            lDetails.Content = "Details";
            lDetails.FontFamily = new FontFamily("Myriad Pro");
            lDetails.FontSize = 18;
            lDetails.FontStretch = FontStretches.Normal;
            lDetails.FontStyle = FontStyles.Italic;
            lDetails.FontWeight = FontWeights.Light;
            lDetails.Foreground = Brushes.White;
            lDetails.Margin = new Thickness();
            // NaN means Auto size in WPF, so the header sizes to its text.
            lDetails.Width = Double.NaN;
            lDetails.Height = Double.NaN;
            lDetails.HorizontalAlignment = HorizontalAlignment.Center;
            lDetails.VerticalAlignment = VerticalAlignment.Top;
            gridWallpaperDetails.Children.Add(lDetails);

            string dir = selectedWallpaper.Path;

            // Any parse error or missing key is only logged. Rows added before the failure stay
            // visible under the "Details" header.
            try
            {
                JSONData jDes = null;

                if (data != null)
                {
                    jDes = JSONParser.parseJSON(data);
                }
                else
                {
                    JSONData jCfg = JSONParser.parseJSON(File.ReadAllText(dir + "\\config.json"));

                    jDes = JSONParser.parseJSON(File.ReadAllText(dir + "\\" + ((Dictionary<string, JSONData.JSONNode>)jCfg.root.data)["settingsdescription"].data));
                }

                Dictionary<string, JSONData.JSONNode> dDes = (Dictionary<string, JSONData.JSONNode>)jDes.root.data;

                if (dDes.Keys.Contains("requirements"))
                {
                    // Read only when "requirements" exists, but its "version" entry is then
                    // required; without it the whole method stops at the catch.
                    string reqVer = (string)((Dictionary<string, JSONData.JSONNode>)dDes["requirements"].data)["version"].data;
                    gridWallpaperDetails.Children.Add(DetailItem.ControlFactory.create(DetailItem.ControlFactory.ControlType.Label,
                        "Requirements",
                        "Active Desktop v" + reqVer
                        ).Control);
                }

                // Version
                if (dDes.Keys.Contains("version"))
                {
                    Dictionary<string, JSONData.JSONNode> dVer = (Dictionary<string, JSONData.JSONNode>)dDes["version"].data;

                    if (dVer.Keys.Contains("number"))
                    {
                        gridWallpaperDetails.Children.Add(DetailItem.ControlFactory.create(DetailItem.ControlFactory.ControlType.Label,
                            "Version",
                            (string)dVer["number"].data
                            ).Control);
                    }

                    if (dVer.Keys.Contains("name"))
                    {
                        gridWallpaperDetails.Children.Add(DetailItem.ControlFactory.create(DetailItem.ControlFactory.ControlType.Label,
                            "Version name",
                            (string)dVer["name"].data
                            ).Control);
                    }
                }

                // Details
                if (dDes.Keys.Contains("details"))
                {
                    List<Object> lDetail = (List<Object>)dDes["details"].data;

                    foreach (JSONData.JSONNode node in lDetail)
                    {
                        Dictionary<string, JSONData.JSONNode> dDetail = (Dictionary<string, JSONData.JSONNode>)node.data;
                        // Entries without both "text" and "value" are skipped silently instead of
                        // failing the whole list.
                        if (dDetail.Keys.Contains("text") && dDetail.Keys.Contains("value"))
                        {
                            string key = (string)dDetail["text"].data;
                            string val = (string)dDetail["value"].data;

                            gridWallpaperDetails.Children.Add(DetailItem.ControlFactory.create(DetailItem.ControlFactory.ControlType.Label,
                                key,
                                val
                                ).Control);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.Log(e.ToString());
            }
        }

        private void clearWallpaperDetails()
        {
            gridWallpaperDetails.Children.Clear();
        }

        /// <summary>
        /// Builds a Wallpaper for the built-in wallpaper in the "miniwallpaper" folder under the
        /// background process directory. Nothing is caught here, so a missing file or key throws to
        /// the caller.
        /// </summary>
        private Wallpaper getDefaultWallpaper()
        {
            Wallpaper wTemp = new Wallpaper();

            string dDefault = Strings.backgroundProcessDir + @"miniwallpaper\";
            JSONData jCfg = JSONParser.parseJSON(File.ReadAllText(dDefault + "config.json"));

            // The default wallpaper reads its "description" entry, not "settingsdescription".
            JSONData jDes = JSONParser.parseJSON(File.ReadAllText(dDefault + ((Dictionary<string, JSONData.JSONNode>)jCfg.root.data)["description"].data));

            Dictionary<string, JSONData.JSONNode> dDes = (Dictionary<string, JSONData.JSONNode>)jDes.root.data;

            wTemp.LongDescription = (string)dDes["longdescription"].data;
            // BitmapImage needs an absolute URI, so the relative image names are resolved with
            // Path.GetFullPath.
            wTemp.PreviewSmall = new BitmapImage(new Uri(Path.GetFullPath(dDefault + (string)dDes["previewsmall"].data)));
            wTemp.PreviewBig = new BitmapImage(new Uri(Path.GetFullPath(dDefault + (string)dDes["previewbig"].data)));
            wTemp.Path = dDefault;

            wTemp.Title = "Current wallpaper";
            wTemp.ActualTitle = Strings.defaultName;
            wTemp.ShortDescription = Strings.crtWallpaperDesc + Strings.defaultName;
            wTemp.Count = 0;

            return wTemp;
        }

        /// <summary>
        /// Falls back to the built-in wallpaper. Open settings are closed first, then the big
        /// preview and the current wallpaper are updated. Details are rebuilt last; called with no
        /// data, updateWallpaperDetails reads the description from the folder in
        /// selectedWallpaper.Path.
        /// </summary>
        private void clearCurrentWallpaper()
        {
            Wallpaper wTemp = getDefaultWallpaper();

            contractWallpaperSettings();
            imagePreviewBig.Source = wTemp.PreviewBig;
            updateCurrentWallpaper(wTemp);
            updateWallpaperDetails();
        }

        /// <summary>
        /// Returns false when this app's version is lower than the one the wallpaper requires.
        /// Versions are compared part by part, so "1.10" counts as higher than "1.5". A missing
        /// "requirements" entry or a version that is not "major.minor[.build[.revision]]" throws
        /// instead of returning.
        /// </summary>
        private bool checkWallpaperVersionCompat(string rootPath, out string requiredVersion)
        {
            // Reads the same description file as updateWallpaperDetails: the one named by
            // "settingsdescription" in the wallpaper's config.json.
            JSONData jCfg = JSONParser.parseJSON(File.ReadAllText(rootPath + "\\config.json"));

            JSONData jDes = JSONParser.parseJSON(File.ReadAllText(rootPath + "\\" + ((Dictionary<string, JSONData.JSONNode>)jCfg.root.data)["settingsdescription"].data));

            Dictionary<string, JSONData.JSONNode> dDes = (Dictionary<string, JSONData.JSONNode>)jDes.root.data;

            requiredVersion = (string)((Dictionary<string, JSONData.JSONNode>)dDes["requirements"].data)["version"].data;

            // For example, a required "2.0" against Strings.version "1.5" returns false, and an
            // equal version returns true.
            Version required = new Version(requiredVersion);
            Version actual = new Version(Strings.version);

            if (actual < required) return false;

            return true;
        }

        /// <summary>
        /// Linear search by Title that returns the first match, or null when none matches.
        /// </summary>
        private Wallpaper getLocalWallpaper(string title)
        {
            foreach (Wallpaper w in localWallpapers)
            {
                if (w.Title == title) return w;
            }

            return null;
        }

        /// <summary>
        /// Sends "_resume" to the background process; nothing is restarted or reloaded locally.
        /// </summary>
        private void refreshBackgroundProcess()
        {
            SettingsManagerClient client = new SettingsManagerClient(Strings.pipeName);
            client.Send("_resume", "");
        }

        /// <summary>
        /// PAUSED shuts the background process down. PLAYING swaps the preview back to the static
        /// image and returns the window to State.Initial.
        /// </summary>
        private void playPauseBackgroundProcess(PlayPauseButton.State state)
        {
            switch (state)
            {
                case PlayPauseButton.State.PAUSED:
                    stopBackgroundProcess();
                    break;

                case PlayPauseButton.State.PLAYING:
                    clearLiveGateBig();
                    changeState(State.Initial);
                    break;
            }
        }

        // Events
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The background process is told to close its settings window. Closing is never
            // cancelled here.
            SettingsManagerClient client = new SettingsManagerClient(Strings.pipeName);
            client.Send("_closesettings", "");
        }

        /// <summary>
        /// Downloads the wallpaper listing. It returns null, not an empty list, when the response
        /// holds an "error" key, so callers have to check for null. Every field of an entry is
        /// optional. An entry with none of them is still added, with only its Count set.
        /// </summary>
        private List<Wallpaper> loadWebWallpapers()
        {
            List<Wallpaper> wallpapers = new List<Wallpaper>();

            string raw_json =  JSONRequest.get(Strings.wallpapersRequestHeader);
            JSONData jsonData = JSONParser.parseJSON(raw_json);

            var o = (Dictionary<string, JSONData.JSONNode>)jsonData.root.data;

            if (o.Keys.Contains("error")) return null;

            var jWallpapers = (List<Object>)(o["wallpapers"].data);

            int count = 0;

            foreach (JSONData.JSONNode wallpaper in jWallpapers)
            {
                var jWallpaper = (Dictionary<string, JSONData.JSONNode>)wallpaper.data;

                Wallpaper w = new Wallpaper();

                if (jWallpaper.Keys.Contains("title"))
                      w.ActualTitle = w.Title = (string)jWallpaper["title"].data;

                if (jWallpaper.Keys.Contains("desc"))
                      w.ShortDescription = (string)jWallpaper["desc"].data;

                if (jWallpaper.Keys.Contains("prev"))
                    w.WebPreviewURL = (string)jWallpaper["prev"].data;

                if (jWallpaper.Keys.Contains("name"))
                    w.WebName = (string)jWallpaper["name"].data;

                if (jWallpaper.Keys.Contains("version"))
                    w.Version = (string)jWallpaper["version"].data;

                // Count is the zero-based position in the listing; the third entry gets 2.
                w.Count = count++;

                wallpapers.Add(w);
            }

            return wallpapers;

        }


        /// <summary>
        /// Fetches one wallpaper's details using the listing entry's WebName and keeps the raw text
        /// in rawJSON. It returns null when the response carries "error".
        /// </summary>
        private Wallpaper loadWebWallpaper(Wallpaper cache)
        {
            Wallpaper w = new Wallpaper();

            rawJSON = JSONRequest.get(Strings.wallpaperRequestHeader + cache.WebName);
            JSONData jsonData = JSONParser.parseJSON(rawJSON);

            var o = (Dictionary<string, JSONData.JSONNode>)jsonData.root.data;

            if (o == null || o.Keys.Contains("error")) return null;

            // Unlike the listing, "title", "desc", "price" and "previews" are required here. A
            // missing key throws KeyNotFoundException to the caller.
            w.Title = (string)o["title"].data;
                   
            w.LongDescription = (string)o["desc"].data;
           
            // Double.Parse uses the current culture's number format, so the price text is read
            // with that culture's decimal separator.
            w.Price = Double.Parse((string)o["price"].data);
           
            var lPreviews = (List<Object>)o["previews"].data;
            foreach (JSONData.JSONNode p in lPreviews) {
                // Preview URLs are appended in the order the response lists them.
                w.ListWebPreviewsURL.Add((string)p.data);
            }

            // WebUpdate is not read from this response; it is carried over from the listing entry
            // passed in.
            w.WebUpdate = cache.WebUpdate;

            return w;
        }
    }
}
