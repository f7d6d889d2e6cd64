/*
 * Declares Win32 and OLE entry points together with the flag and message values passed to them. It
 * covers PrintWindow and WM_PRINT/WM_PRINTCLIENT with their Prf* drawing options, and creating
 * memory device contexts, selecting GDI objects and deleting them. It also covers drawing a COM
 * object into a DC with OleDraw, and switching an Internet feature on or off.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.HtmlConverter.Natives;

internal class NativeMethods2
{
    // enum

    internal const uint PrfCheckVisible = 0x01;
    /// <summary>
    /// The Prf* values are bit flags combined with OR, e.g. PrfClient | PrfChildren gives 0x14.
    /// </summary>
    internal const uint PrfChildren = 0x10;
    internal const uint PrfClient = 0x04;
    internal const uint PrfEraseBackground = 0x08;
    internal const uint PrfNonClient = 0x02;
    internal const uint PrfOwned = 0x20;
    internal const uint PrfCheckVisibleAlias = 0x01;

    internal const int FeatureOn = 1;

    /// <summary>
    /// The E_NOTIMPL HRESULT; unchecked lets the 0x80004001 bit pattern fit a signed int.
    /// </summary>
    public const int NotImplementedCode = unchecked((int)0x80004001);

    internal const int FeatureOff = 0;

    internal const uint WmPrint = 0x0317;
    internal const uint WmPrintClient = 0x0318;




    // methods

    [DllImport("ole32.dll", SetLastError = true, ExactSpelling = true)]
    public static extern bool OleDraw([MarshalAs(UnmanagedType.IUnknown)]object pUnk, int dwDrawAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("user32.dll")]
    public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr ho);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteDC(IntPtr hdc);

    [DllImport("urlmon.dll", SetLastError = true, ExactSpelling = true)]
    public static extern int CoInternetSetFeatureEnabled(
             INTERNETFEATURELIST FeatureEntry,
             [MarshalAs(UnmanagedType.U4)] int dwFlags,
             bool fEnable);

    [DllImport("user32.dll")]
    public static extern int SendMessage(
              IntPtr hWnd,
              uint Msg,
              uint wParam,
              uint lParam
    );
}
