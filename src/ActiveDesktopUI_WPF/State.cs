namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// The window's screens: start, My wallpapers, the store's list, one store wallpaper.
    /// </summary>
    enum State { Initial, Main, Web, WebPreview }
}
