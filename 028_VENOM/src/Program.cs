using System;
using System.IO;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace VENOM
{
    /// <summary>
    /// All working folders hang off a VENOM folder on the current user's desktop; the paths are
    /// computed once, when the class is first touched.
    /// </summary>
    public static class FolderPaths
    {
        public static string DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        public static string VenomFolder = Path.Combine(DesktopPath, "VENOM");
        public static string InputFolder = Path.Combine(VenomFolder, "INPUT");
        public static string OutputFolder = Path.Combine(VenomFolder, "OUTPUT");
        public static string MsgOutputFolder = Path.Combine(VenomFolder, "MSG_OUTPUT");
        public static string DlDownloadsFolder = Path.Combine(VenomFolder, "DLDownloads");
        public static string SystemFolder = Path.Combine(VenomFolder, "SYSTEM");

        /// <summary>
        /// Directory.CreateDirectory does nothing for a folder that already exists and creates
        /// missing parents, so this is safe to call on every start.
        /// </summary>
        public static void Initialize()
        {
            Directory.CreateDirectory(InputFolder);
            Directory.CreateDirectory(OutputFolder);
            Directory.CreateDirectory(MsgOutputFolder);
            Directory.CreateDirectory(DlDownloadsFolder);
            Directory.CreateDirectory(SystemFolder);
        }
    }

    /// <summary>
    /// The start the VB application framework made: the splash screen first (it asks for the sender
    /// address once), then the main window, which closes the splash when it loads.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            FolderPaths.Initialize();
            Splash splash = new Splash();
            splash.Show();
            // Splash_Load ends the application when no address is given.
            if (splash.IsDisposed)
                return;
            Form2 main = new Form2();
            main.Load += (sender, e) => splash.Close();
            Application.Run(main);
        }
    }
}
