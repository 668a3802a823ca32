using System;
using System.IO;
using System.IO.Compression;
using CyneNo;
using Constants;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Installs a wallpaper package: a .zip of a wallpaper folder, config.json at its root.
    /// </summary>
    static class WallpaperInstaller
    {
        /// <summary>
        /// Raised with the installed folder, on the thread that called install.
        /// </summary>
        public static event Action<string> Installed;

        /// <summary>
        /// Extracts the package to core\wallpapers\&lt;zip name without extension&gt;\, replacing what
        /// was there. A path that is not a readable zip is logged and installs nothing.
        /// </summary>
        public static void install(string path)
        {
            string target;
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    target = Strings.wallpapersDir + Path.GetFileNameWithoutExtension(path);
                    if (Directory.Exists(target))
                        Directory.Delete(target, true);
                    zip.ExtractToDirectory(target);
                }
            }
            catch (Exception e)
            {
                Utils.Log("install " + path + ": " + e);
                return;
            }

            if (Installed != null)
                Installed(target);
        }
    }
}
