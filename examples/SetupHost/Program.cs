using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using CustomInstallerModule;
using Microsoft.Win32;

namespace SetupHost
{
    /// <summary>
    /// Plays the setup host's part for Installer1, which a Windows setup runs as a custom action:
    /// SetupHost install|uninstall TARGETDIR runs the after-install or after-uninstall hook with
    /// /targetdir=TARGETDIR and prints the ActiveDesktop value of the current user's Run key.
    /// </summary>
    public static class Program
    {
        public const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.Error.WriteLine("usage: SetupHost install|uninstall TARGETDIR");
                return 2;
            }
            Console.WriteLine(Run(args[0], args[1]));
            return 0;
        }

        /// <summary>
        /// Returns the ActiveDesktop Run value after the hook, or an empty string when it is gone.
        /// </summary>
        public static string Run(string action, string targetDir)
        {
            // Windows always has this key; Mono's registry starts empty.
            Registry.CurrentUser.CreateSubKey(RunKey).Close();

            using (Installer1 installer = new Installer1())
            {
                // What Windows' parsing of /targetdir=<folder> leaves; Mono's keeps the slash in the key.
                installer.Context = new InstallContext();
                installer.Context.Parameters["targetdir"] = targetDir;
                string hook = action == "install" ? "OnAfterInstall" : "OnAfterUninstall";
                typeof(Installer1).GetMethod(hook, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(installer, new object[] { new Hashtable() });
            }

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey))
                return (string)key.GetValue("ActiveDesktop", "");
        }
    }
}
