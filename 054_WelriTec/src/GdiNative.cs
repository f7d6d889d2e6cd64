/*
 * Declares P/Invoke entry points into Windows GDI for creating and deleting a device context,
 * selecting objects into it, freeing GDI objects and reading raw font table bytes.
 */
using System.Runtime.InteropServices;

internal sealed class GdiNative
{
	[DllImport("gdi32.dll")]
	internal static extern nint SelectObject(nint hdc, nint gdiObject);

	[DllImport("gdi32.dll")]
	internal static extern int DeleteObject(nint gdiObject);

	[DllImport("gdi32.dll")]
	internal static extern uint GetFontData(nint hdc, uint table, uint offset, [In][Out] byte[] buffer, uint length);

	[DllImport("gdi32.dll")]
	internal static extern nint CreateDC(string driver, string device, string output, nint initData);

	[DllImport("gdi32.dll")]
	internal static extern bool DeleteDC(nint hdc);
}
