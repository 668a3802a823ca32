namespace CustomInstallerModule
{
    [System.ComponentModel.RunInstaller(true)]
    public class Installer1 : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Installer1()
        {
            InitializeComponent();
        }

        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            // root key for all our registry work
            CyneNo.SettingsManagerRegistry.getInstance()
                .setRootKey(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true));

            string backgroundProcessPath = System.IO.Path.GetFullPath(this.Context.Parameters["targetdir"] + "\\core\\Active_Desktop.exe");

            CyneNo.SettingsManagerRegistry.getInstance()
                .save("ActiveDesktop", backgroundProcessPath);
        }

        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);

            CyneNo.SettingsManagerRegistry.getInstance()
                .setRootKey(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true));

            // delist us from windows startup
            CyneNo.SettingsManagerRegistry.getInstance()
                .removeValue("ActiveDesktop");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
