using System.IO;
using Xunit;

namespace ActiveDesktop.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void InstallRegistersTheBackgroundProcessAndUninstallRemovesIt()
        {
            string target = Path.Combine(Path.GetTempPath(), "ActiveDesktopTarget");

            Assert.Equal(Path.Combine(target, "core", "Active_Desktop.exe"), SetupHost.Program.Run("install", target));
            Assert.Equal("", SetupHost.Program.Run("uninstall", target));
            // Uninstalling again, with the value already gone, is no error.
            Assert.Equal("", SetupHost.Program.Run("uninstall", target));
        }
    }
}
