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
}
