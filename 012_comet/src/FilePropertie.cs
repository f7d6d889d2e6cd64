/*
 * Opens the Windows shell properties dialog for a given file. It fills a SHELLEXECUTEINFO struct
 * and passes it by reference to ShellExecuteEx imported from shell32.dll.
 */
using System;
using System.Runtime.InteropServices;

namespace comet
{
    class FilePropertie
    {
        /// <summary>
        /// Passed to native code by reference, so the field order and types must keep the native
        /// layout. The LPStr fields are marshaled as ANSI strings, which matches the default
        /// CharSet of the DllImport below.
        /// </summary>
        public struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public UInt32 fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpVerb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpFile;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpClass;
            public IntPtr hkeyClass;
            public UInt32 dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll")]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        /// <summary>
        /// 打开文件的属性对话框
        /// </summary>
        /// <param name="Filename"> 目标文件名 </param>
        public static void ShowFileProperties(string Filename)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            // The native call reads cbSize to know the struct's size, so it has to be the
            // marshaled size and not a managed estimate.
            info.cbSize = Marshal.SizeOf(info);
            // The "properties" verb asks the shell for the property sheet instead of opening the
            // file.
            info.lpVerb = "properties";
            info.lpFile = Filename;
            info.nShow = 5;
            info.fMask = 12;
            ShellExecuteEx(ref info);
        }
    }
}
