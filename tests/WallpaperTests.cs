/*
 * Checks that Wallpaper parses and keeps the version "1.1" under a culture that uses a comma as
 * decimal separator.
 */
using System.Globalization;
using System.Threading;
using ActiveDesktopUI_WPF;
using Xunit;

namespace ActiveDesktop.Tests
{
    public class WallpaperTests
    {
        [Fact]
        public void VersionReadsTheStoreDotWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as decimal separator, so culture-dependent parsing of
            // "1.1" would fail or give a different number.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Wallpaper w = new Wallpaper();
                w.Version = "1.1";

                Assert.Equal(1.1, w.getVersion());
                Assert.Equal("1.1", w.Version);
            }
            finally
            {
                // Restores the saved culture so later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
