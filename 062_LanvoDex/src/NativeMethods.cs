/*
 * Declares P/Invoke entry points into urlmon, gdi32, ole32 and user32 with flag constants grouped
 * by the call they go with; the class holds no state and enforces no call order itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using LanvoDex.HtmlConverter.Natives;


internal class NativeMethods
{
    #region PrintWindow
    internal const uint FlagUnitOne = 0x00000001;
    internal const uint FlagTwo = 0x00000002;
    #endregion

    #region SendMessage
    internal const uint FlagSevenNinetyOne = 0x0317;
    internal const uint FlagSevenNinetyTwo = 0x0318;
    internal const uint FlagEight = 0x00000008;
    internal const uint FlagSixteen = 0x00000010;
    internal const uint FlagThirtyTwo = 0x00000020;
    internal const uint FlagFour = 0x00000004;
    internal const uint FlagOne = 0x00000001;
    #endregion

    #region CoInternetSetFeatureEnabled
    public const int NotImplementedHResult = -2147467263;
    internal const int Zero = 0;
    internal const int FlagOneSigned = 0x00000001;
    #endregion

    /// <summary>
    /// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error afterwards;
    /// flags is marshalled as a 4-byte unsigned value.
    /// </summary>
    [DllImport("urlmon.dll", EntryPoint = "CoInternetSetFeatureEnabled", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
    public static extern int CoInternetSetFeatureEnabled(INTERNETFEATURELIST feature, [MarshalAs(UnmanagedType.U4)] int flags, bool enable);

    /// <summary>
    /// CreateCompatibleDC gives an in-memory device context; callers select a bitmap into it, draw
    /// with PrintWindow or OleDraw, then free it with DeleteDC and the bitmap with DeleteObject.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
    public static extern bool DeleteDC(IntPtr hdc);

    [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
    public static extern bool DeleteObject(IntPtr hObject);

    [DllImport("ole32.dll", EntryPoint = "OleDraw", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
    public static extern bool OleDraw([MarshalAs(UnmanagedType.IUnknown)] object pUnk, int dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

    [DllImport("user32.dll", EntryPoint = "PrintWindow")]
    public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

    /// <summary>
    /// Returns the previously selected object, which callers keep to restore before deleting the
    /// context.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern int SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);
}
