/*
 * Declares user32 entry points as static P/Invoke methods for reading and setting a window's
 * scroll bar info and position, showing scroll bars, forcing a repaint, and sending or posting
 * messages; bar selects which scroll bar.
 */
using System;
using System.Runtime.InteropServices;

internal class ScrollNativeMethods
{
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetScrollInfo(IntPtr hWnd, int bar, ref ScrollInfo info);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SetScrollInfo(IntPtr hWnd, int bar, ref ScrollInfo info, bool redraw);

    [DllImport("user32.dll")]
    private static extern int GetScrollPos(IntPtr hWnd, int bar);

    [DllImport("user32.dll")]
    public static extern int SetScrollPos(IntPtr hWnd, int bar, int position, bool redraw);

    [DllImport("user32.dll")]
    public static extern bool UpdateWindow(IntPtr hWnd);

    /// <summary>
    /// SendMessage waits until the window has handled the message, while PostMessage queues it and
    /// returns at once.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SendMessage(IntPtr hWnd, int message, int wParam, int lParam);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool PostMessage(IntPtr hWnd, int message, int wParam, int lParam);

    [DllImport("user32.dll")]
    public static extern int ShowScrollBar(IntPtr hWnd, int bar, int show);
}
