/*
 * Declares the native GetLastError import in a class that cannot be instantiated.
 */
using System.Runtime.InteropServices;

internal sealed class Kernel32Methods
{
    [DllImport("kernel32.dll", EntryPoint="GetLastError")]
    internal static extern uint GetLastError();

    private Kernel32Methods()
    {
    }
}
