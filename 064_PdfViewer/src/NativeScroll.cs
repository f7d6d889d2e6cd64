/*
 * Exposes user32 functions through P/Invoke so managed code can read and set a window's scroll bar
 * state, show or hide bars, repaint, and deliver window messages; the bar argument takes Win32 bar
 * codes.
 */
using System;
using System.Runtime.InteropServices;

internal class NativeScroll
{
	[DllImport("user32.dll", EntryPoint = "GetScrollInfo", CharSet = CharSet.Auto)]
	public static extern int GetScrollInfo(IntPtr hWnd, int bar, ref ScrollInfo info);

	[DllImport("user32.dll", EntryPoint = "SetScrollInfo", CharSet = CharSet.Auto)]
	public static extern int SetScrollInfo(IntPtr hWnd, int bar, ref ScrollInfo info, bool redraw);

	[DllImport("user32.dll")]
	private static extern int GetScrollPos(IntPtr hWnd, int bar);

	[DllImport("user32.dll")]
	public static extern int SetScrollPos(IntPtr hWnd, int bar, int position, bool redraw);

	[DllImport("user32.dll")]
	public static extern bool UpdateWindow(IntPtr hWnd);

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern int SendMessage(IntPtr hWnd, int message, int wParam, int lParam);

	/// <summary>
	/// Unlike SendMessage, which blocks until the window procedure handles the message, PostMessage
	/// only queues it and returns at once.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
	public static extern bool PostMessage(IntPtr hWnd, int message, int wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern int ShowScrollBar(IntPtr hWnd, int bar, int show);
}
