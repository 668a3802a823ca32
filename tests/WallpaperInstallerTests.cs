using System;
using System.IO;
using System.IO.Compression;
using ActiveDesktopUI_WPF;
using Xunit;

namespace ActiveDesktop.Tests
{
    public class WallpaperInstallerTests
    {
        private static string package(string name, string file, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(file).Open()))
                writer.Write(text);
            return path;
        }

        [Fact]
        public void InstallExtractsReplacesAndSkipsWhatIsNoPackage()
        {
            string wallpapers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "core", "wallpapers");
            string installed = null;
            Action<string> onInstall = folder => installed = folder;
            WallpaperInstaller.Installed += onInstall;
            try
            {
                WallpaperInstaller.install(package("testwall.zip", "config.json", "{}"));
                Assert.Equal("{}", File.ReadAllText(Path.Combine(wallpapers, "testwall", "config.json")));
                Assert.Equal(Path.GetFullPath(Path.Combine(wallpapers, "testwall")), Path.GetFullPath(installed));

                WallpaperInstaller.install(package("testwall.zip", "other.json", "[]"));
                Assert.False(File.Exists(Path.Combine(wallpapers, "testwall", "config.json")));
                Assert.True(File.Exists(Path.Combine(wallpapers, "testwall", "other.json")));

                installed = null;
                string notAZip = Path.Combine(Path.GetTempPath(), "notazip.zip");
                File.WriteAllText(notAZip, "plain text");
                WallpaperInstaller.install(notAZip);
                WallpaperInstaller.install(Path.Combine(Path.GetTempPath(), "missing.zip"));
                Assert.False(Directory.Exists(Path.Combine(wallpapers, "notazip")));
                Assert.True(File.Exists(Path.Combine(wallpapers, "testwall", "other.json")));
                Assert.Null(installed);
            }
            finally
            {
                WallpaperInstaller.Installed -= onInstall;
            }
        }
    }
}
