using System.Runtime.InteropServices;

internal sealed partial class NativeMethods
{
[System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLastError")]
internal static extern uint GetLastError();
}
