using System;
using System.Configuration;
using System.IO;

namespace Constants
{
    /// <summary>
    /// The program's texts, names and paths. The store and Facebook addresses come from the
    /// appSettings "store" and "facebook" of ActiveDesktopUI_WPF.exe.config.
    /// </summary>
    public static class Strings
    {
        public const string appName = "Active Desktop";
        public const string version = "1.0";
        public const string vVersion = "v" + version;

        public const string myWallpapers = "My wallpapers";
        public const string preview = "Preview";
        public const string moreWallpapers = "More wallpapers";
        public const string myWallpapersLabelButton = "My wallpapers";
        public const string back = "Back";
        public const string useWallpaper = "Use";
        public const string clearWallpaper = "Clear";
        public const string download = "Download";
        public const string buy = "Buy";
        public const string update = "Update";
        public const string price = "Price: ";
        public const string free = "Free";

        public const string defaultName = "Mini wallpaper";
        public const string crtWallpaperDesc = "On your desktop now: ";

        public const string pipeName = "ActiveDesktopPipe";
        public const string backgroundProcessName = "Active_Desktop";
        public static readonly string backgroundProcessDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"core\");
        public static readonly string backgroundProcessPath = backgroundProcessDir + "Active_Desktop.exe";
        public static readonly string wallpapersDir = backgroundProcessDir + @"wallpapers\";

        private static readonly string store = ConfigurationManager.AppSettings["store"];
        public static readonly string wallpapersRequestHeader = store + "wallpapers";
        public static readonly string wallpaperRequestHeader = store + "wallpaper/";
        public static readonly string downloadRequestHeader = store + "download/";
        public static readonly string buyRequestHeader = store + "buy/";
        public static readonly string facebook = ConfigurationManager.AppSettings["facebook"];
    }
}
