using System;
using System.Windows.Media;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Square flat button with an "f", in Facebook's blue.
    /// </summary>
    class FacebookButton : SquareButton
    {
        public FacebookButton(double size, Action onClick)
            : base(size, size, "f", onClick, Color.FromRgb(59, 89, 152), Color.FromRgb(45, 68, 116))
        {
            this.FontStyle = System.Windows.FontStyles.Normal;
        }
    }
}
