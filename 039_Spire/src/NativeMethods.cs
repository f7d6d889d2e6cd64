/*
 * Declares Win32 imports for system metrics and the double-click time from user32, and for the
 * Kernel32 high-resolution performance counter and its frequency.
 */
using System.Runtime.InteropServices;

internal class NativeMethods
{
    [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
    public static extern int GetSystemMetrics(int nIndex);

    [DllImport("user32.dll", EntryPoint = "GetDoubleClickTime", ExactSpelling = true, CharSet = CharSet.Auto)]
    public static extern int GetDoubleClickTime();

    /// <summary>
    /// Both performance calls write into the ref argument and return nonzero on success.
    /// </summary>
    [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
    public static extern int QueryPerformanceFrequency(ref long frequency);

    [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
    public static extern int QueryPerformanceCounter(ref long count);
}
