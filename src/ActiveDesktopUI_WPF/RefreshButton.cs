using System;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Square flat button with a refresh arrow.
    /// </summary>
    class RefreshButton : SquareButton
    {
        public RefreshButton(double size, Action onClick) : base(size, size, "\u27F3", onClick)
        {
            this.FontStyle = System.Windows.FontStyles.Normal;
        }
    }
}
