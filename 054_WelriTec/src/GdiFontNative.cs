/*
 * Declares P/Invoke entry points into Windows gdi32 for creating and deleting a device context,
 * selecting and deleting GDI objects, and copying raw font table bytes with GetFontData.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class GdiFontNative
{
	[DllImport("gdi32.dll")]
	internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

	[DllImport("gdi32.dll")]
	internal static extern int DeleteObject(IntPtr hgdiobj);

	[DllImport("gdi32.dll")]
	internal static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, [In] [Out] byte[] lpvBuffer, uint cbData);

	[DllImport("gdi32.dll")]
	internal static extern IntPtr CreateDC(string driver, string device, string output, IntPtr devmode);

	[DllImport("gdi32.dll")]
	internal static extern bool DeleteDC(IntPtr dc);

	/// <summary>
	/// The private constructor blocks instances, so only the static members are used.
	/// </summary>
	private GdiFontNative()
	{
	}
}
