using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using LanvoDex.HtmlConverter.Natives;
using mshtml;


internal class NativeMethods2 {
    /// <summary>
    /// This function enables or disables a specific Internet feature for a process.
    /// </summary>
    /// <param name="FeatureEntry">features for the process</param>
    /// <param name="dwFlags">whether to enable SET_FEATURE_ON_THREAD or SET_FEATURE_ON_PROCESS</param>
    /// <param name="fEnable">if true, enables feature otherwise disables it</param>
    /// <returns>This function returns S_OK (0) if the feature was successfully set</returns>
    [DllImport("urlmon.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
    public static extern int CoInternetSetFeatureEnabled(
    INTERNETFEATURELIST FeatureEntry, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteDC(IntPtr hDC);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr hObject);

    [DllImport("ole32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
    [PreserveSig]
    public static extern bool OleDraw([MarshalAs(UnmanagedType.IUnknown)] object pUnk, int dwAspect, IntPtr hdcDraw, ref Rectangle lpRect);

    [DllImport("user32.dll")]
    public static extern bool PrintWindow(IntPtr hwnd, IntPtr hDC, uint nFlags);

    /// <summary>
    /// The SelectObject function selects an object into the specified device context (DC). The new object replaces the previous object of the same type.
    /// </summary>
    /// <param name="hDC">Device context</param>
    /// <param name="hObject">Handle that identifies the object to be selected.</param>
    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

    [DllImport("user32.dll")]
    public static extern int SendMessage(IntPtr hwnd, uint wMsg, uint wParam, uint lParam);

    internal const uint FlagOne = 0x1;

    internal const uint Flag16 = 0x10;

    internal const uint Flag4 = 0x4;

    internal const uint Flag8 = 0x8;

    internal const uint Flag2 = 0x2;

    internal const uint Flag32 = 0x20;

    internal const uint FlagOneAlt = 0x1;

    internal const int ErrorCodeOne = 1;

    public const int NotImplementedCode = unchecked((int)0x80004001);

    internal const int ErrorCodeZero = 0;

    internal const uint MessageA = 791;

    internal const uint MessageB = 791 + 1;
}
