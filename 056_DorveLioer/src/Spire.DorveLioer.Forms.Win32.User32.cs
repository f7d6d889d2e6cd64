/// <summary>
/// Declares P/Invoke entry points into user32.dll for reading and setting scroll bar state, showing
/// a scroll bar, forcing an immediate repaint, and sending or posting window messages. Every member
/// is a static extern that takes a raw window handle as nint, and callers pass bar types and
/// message codes as plain ints.
/// </summary>
internal class NativeScrollMethods {
    /// <summary>
    /// ScrollInfo goes by ref so the native call can fill the caller's struct in place; Win32
    /// returns zero when nothing was retrieved.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetScrollInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetScrollInfo(nint windowHandle, int barType, ref ScrollInfo scrollInfo);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetScrollInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int SetScrollInfo(nint windowHandle, int barType, ref ScrollInfo scrollInfo, bool redraw);
    /// <summary>
    /// Private, so only code inside this class can read a bar position this way.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetScrollPos")]
    private static extern int GetScrollPos(nint windowHandle, int barType);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetScrollPos")]
    public static extern int SetScrollPos(nint windowHandle, int barType, int currentPos, bool redraw);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "UpdateWindow")]
    public static extern bool UpdateWindow(nint windowHandle);
    /// <summary>
    /// SendMessage waits until the target window procedure returns and yields its result, while
    /// PostMessage only queues the message and reports whether queuing succeeded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int SendMessage(nint windowHandle, int messageCode, int wParam, int lParam);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern bool PostMessage(nint windowHandle, int messageCode, int wParam, int lParam);
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ShowScrollBar")]
    public static extern int ShowScrollBar(nint windowHandle, int param, int barType);
}
