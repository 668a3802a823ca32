/*
 * Starts the WPF app as a single instance, first passing a lone command-line argument to
 * WallpaperInstaller.install; a later launch's arguments reach the running instance through
 * SignalExternalCommandLineArgs, which installs from them too.
 */
using System;
using System.Windows;
using Microsoft.Shell;
using CyneNo;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ActiveDesktopUI_WPF
{
    public partial class App : Application, ISingleInstanceApp
    {
        [DllImport("kernel32.dll",
            EntryPoint = "AllocConsole",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        private static extern int AllocConsole();

        //Unique, for single instance
        private const string Unique = "CyneNo Active Desktop";

        /// <summary>
        /// WPF requires its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThreadAttribute]
        public static void Main(string[] args)
        {
            // Enter install mode if necessary
            if (args.Length == 1)
                enterInstallMode(args[0]);

            // Check for running instance
            if (SingleInstance<App>.InitializeAsFirstInstance(Unique))
            {
                // Setup
                App app = new App();
                app.InitializeComponent();

                // Run app (blocking)
                app.Run();

                //Cleanup
                SingleInstance<App>.Cleanup();
            }

        }

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // Takes the path from the second of exactly two entries, where Main takes the only
            // one; any other count installs nothing.
            if (args.Count == 2)
                enterInstallMode(args[1]);
            return true;
        }

        private static void enterInstallMode(string path) {
            WallpaperInstaller.install(path);
        }

    }
}
