/*
 * Declares user32 entry points for reading and setting scroll bar state, showing scroll bars,
 * forcing a repaint and sending window messages; the class holds no state and each call goes
 * straight to Windows.
 */
using Microsoft.Win32;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
internal class NativeScrollMethods
{

    public NativeScrollMethods()
    {
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetScrollInfo(IntPtr hWnd, int n, ref ScrollInfo lpScrollInfo);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SetScrollInfo(IntPtr hWnd, int n, ref ScrollInfo lpScrollInfo, bool redraw);

    [DllImport("user32.dll")]
    static extern int GetScrollPos(IntPtr hWnd, int nBar);

    [DllImport("user32.dll")]
    public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
    [DllImport("user32.dll")]
    public static extern bool UpdateWindow(IntPtr hWnd);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    [DllImport("user32.dll")]
    public static extern int ShowScrollBar(IntPtr hwnd, int wBar, int bShow);
}
