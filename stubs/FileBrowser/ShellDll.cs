// Replacement for ShellDll (the shell helper library of the FileBrowser control): ShellBrowser, ShellItem and the ShellAPI
// declarations 044_ZalviTraer calls. Items are file-system paths; ShellAPI keeps the shell32 call (Windows only).
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace ShellDll
{
    /// <summary>The shell context of a browser: names the My Documents folder.</summary>
    public class ShellBrowser : Component
    {
        public string MyDocumentsName
        {
            get { return Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)); }
        }
    }

    /// <summary>A file or folder shown by the browser.</summary>
    public class ShellItem
    {
        public ShellItem(ShellBrowser browser, string path)
        {
            Browser = browser;
            Path = path;
        }

        public ShellBrowser Browser { get; private set; }

        public string Path { get; private set; }

        public string Text
        {
            get
            {
                string name = System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
                return name.Length > 0 ? name : Path;
            }
        }

        public bool IsFolder
        {
            get { return Directory.Exists(Path); }
        }
    }

    /// <summary>The shell32 declarations the program calls.</summary>
    public static class ShellAPI
    {
        public const int MAX_PATH = 260;

        public static readonly int cbFileInfo = Marshal.SizeOf(typeof(SHFILEINFO));

        [Flags]
        public enum SHGFI : uint
        {
            ICON = 0x000000100,
            DISPLAYNAME = 0x000000200,
            TYPENAME = 0x000000400,
            ATTRIBUTES = 0x000000800,
            ICONLOCATION = 0x000001000,
            EXETYPE = 0x000002000,
            SYSICONINDEX = 0x000004000,
            LINKOVERLAY = 0x000008000,
            SELECTED = 0x000010000,
            ATTR_SPECIFIED = 0x000020000,
            LARGEICON = 0x000000000,
            SMALLICON = 0x000000001,
            OPENICON = 0x000000002,
            SHELLICONSIZE = 0x000000004,
            PIDL = 0x000000008,
            USEFILEATTRIBUTES = 0x000000010,
            ADDOVERLAYS = 0x000000020,
            OVERLAYINDEX = 0x000000040
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(IntPtr pIDL, uint dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, SHGFI uFlags);
    }
}
