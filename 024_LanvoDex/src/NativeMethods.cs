using System;
using System.Runtime.InteropServices;
using LanvoDex.HtmlConverter.Natives;
using System.Drawing;

internal class NativeMethods
{
    // for urlmon.dll
    internal const uint FlagOne = 1u;
    internal const uint FlagSixteen = 16u;
    internal const uint FlagFour = 4u;
    internal const uint FlagEight = 8u;
    internal const uint FlagTwo = 2u;
    internal const uint FlagThirtyTwo = 32u;
    internal const uint ModeOne = 1u;
    internal const int ValueOne = 1;
    public const int ENotImplemented = unchecked((int)0x80004001);
    internal const int ValueZero = 0;
    internal const uint WmPrint = 791u;
    internal const uint WmPrintClient = 792u;

    [DllImport("urlmon.dll", ExactSpelling = true, SetLastError = true)]
    public static extern Int32 CoInternetSetFeatureEnabled
            (INTERNETFEATURELIST FeatureEntry,
                                    [MarshalAs(UnmanagedType.U4)] int dwFlags,
                                    bool fEnable);

    /// <summary>
    /// PrintWindow Win32 API, that copies a visual window into a device context (DC),
    /// typically a printer DC. But here to for bitmap. Need the header #include "winuser.h" works for VS2005 and above,
    /// not for VC2003.
    /// </summary>
    /// <param name="hwnd">Long pointer to the window to be copied.</param>
    /// <param name="hdcBlt">Long pointer to the device context.</param>
    /// <param name="nFlags">Drawing options. It can be one of the following values.
    /// If not values specified the entire window is drawn: 0.</param>
    /// <returns>If the function succeeds, the return value is nonzero.
    /// If the function fails, the return value is zero.</returns>
    [DllImport("user32.dll")]
    public static extern bool PrintWindow(IntPtr hwnd, // Window to copy
     IntPtr hdcBlt, // HDC to print into
     UInt32 nFlags //drawing options.
  );

    /// <summary>
    /// createCompatibleDC 
    /// </summary>
    /// <param name="hdc">hdc</param>
    /// <returns>IntPtr value</returns>
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    /// <summary>
    /// DeleteDC 
    /// </summary>
    /// <param name="hdc">hdc</param>
    /// <returns>bool value</returns>
    [DllImport("gdi32.dll")]
    public static extern bool DeleteDC(IntPtr hdc);

    /// <summary>
    /// DeleteObject 
    /// </summary>
    /// <param name="ho">ho</param>
    /// <returns>bool value</returns>
    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr ho);

    /// <summary>
    /// SelectObject 
    /// </summary>
    /// <param name="hdc">hdc</param>
    /// <param name="hgdiobj">hgdiobj</param>
    /// <returns>IntPtr value</returns>
    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

    /// <summary>
    /// OleDraw 
    /// </summary>
    /// <param name="punk">punk</param>
    /// <param name="dwAspect">dwAspect</param>
    /// <param name="hdcDraw">hdcDraw</param>
    /// <param name="lprcBounds"> ref Rectangle </param>
    /// <returns>bool value</returns>
    [DllImport("ole32.dll", ExactSpelling = true, SetLastError = true)]
    public static extern bool OleDraw([MarshalAs(UnmanagedType.IUnknown)] object punk, Int32 dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);

    /// <summary>
    /// SendMessage 
    /// </summary>
    /// <param name="hwnd">hwnd</param>
    /// <param name="wMsg">wMsg</param>
    /// <param name="wParam">wParam</param>
    /// <param name="lParam">lParam</param>
    /// <returns>Int32 value</returns>
    [DllImport("user32.dll")]
    public static extern Int32 SendMessage(IntPtr hwnd, uint wMsg, uint wParam, uint lParam);

}
