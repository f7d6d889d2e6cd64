/*
 * Declares gdi32.dll imports for creating and deleting device contexts, selecting and deleting GDI
 * objects, and reading font table bytes; the private constructor prevents instances.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class GdiNative
{
    [DllImport("gdi32.dll")]
    internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

    [DllImport("gdi32.dll")]
    internal static extern Int32 DeleteObject(IntPtr hObject);

    /// <summary>
    /// Copies up to cbData bytes of table dwTable, from dwOffset onward, out of the font selected
    /// into hdc.
    /// </summary>
    [DllImport("gdi32.dll")]
    internal static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, [In, Out] byte[] lpvBuffer, uint cbData);

    [DllImport("gdi32.dll")]
    internal static extern IntPtr CreateDC(string driver, string name, string port, IntPtr pdm);

    [DllImport("gdi32.dll")]
    internal static extern bool DeleteDC(IntPtr hdc);

    private GdiNative()
    {
    }
}
