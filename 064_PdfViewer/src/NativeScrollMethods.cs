using System;
using System.Runtime.InteropServices;
using LanvoDex;

/// <summary>
/// Thin P/Invoke wrappers over user32 scroll-bar and message functions; callers pass raw window
/// handles and bar codes.
/// </summary>
internal class NativeScrollMethods
{
    /// <summary>
    /// The ScrollInfo passed by ref must have its size and mask fields set before the call, as the
    /// Win32 SCROLLINFO contract requires.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int GetScrollInfo(IntPtr hWnd, int n, ref ScrollInfo lpScrollInfo);

    /// <summary>
    /// When redraw is true the scroll bar repaints immediately after the new range or position is
    /// applied.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SetScrollInfo(IntPtr hWnd, int n, ref ScrollInfo lpScrollInfo, bool redraw);

    /// <summary>Returns the current position of the scroll box for the specified
    /// scroll bar.</summary>
    /// <remarks>Applications that need 32-bit scroll-bar position values should
    /// use GetScrollInfo if Windows version 4.10 or higher.</remarks>
    /// <param name="hwnd">Window handle.</param>
    /// <param name="nBar">Scroll bar option.</param>
    /// <returns>Current scroll bar position, or 0 if failure.</returns>
    [DllImport("user32.dll")]
    private static extern int GetScrollPos(IntPtr hwnd, int nBar);

    /// <summary>The SetScrollPos function sets the position of the scroll box
    /// (thumb) of the specified scroll bar and, if requested, redraws the
    /// scroll bar to reflect the new position of the scroll box.</summary>
    /// <remarks>Applications that need 32-bit scroll-bar position values should
    /// use SetScrollInfo if Windows version 4.10 or higher.</remarks>
    /// <param name="hwnd">Window handle.</param>
    /// <param name="nBar">Scroll bar option.</param>
    /// <param name="nPos">New scroll bar position.</param>
    /// <param name="bRedraw">Indicating whether the scroll bar should be
    /// repainted.</param>
    /// <returns>If the function succeeds, the return value is the previous scroll 
    /// box position. Otherwise, the return value is 0.</returns>
    [DllImport("user32.dll")]
    public static extern int SetScrollPos(IntPtr hwnd, int nBar, int nPos,
        bool bRedraw);

    [DllImport("user32.dll")]
    public static extern bool UpdateWindow(IntPtr hWnd);

    /// <summary>
    /// SendMessage blocks until the target window handles the message; PostMessage queues it and
    /// returns at once.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

    /// <summary>
    /// wBar selects horizontal, vertical or both bars; bShow is nonzero to show and zero to hide.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern int ShowScrollBar(IntPtr hWnd, int wBar, int bShow);

}
