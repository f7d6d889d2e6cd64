/*
 * Binds through platform invoke to the Windows kernel32 GetLastError function, which returns the
 * calling thread's last error code.
 */
using System.Runtime.InteropServices;

internal sealed class NativeMethods
{
    [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
    internal static extern uint GetLastError();
}
