// Written from its callers (TrueTypeFont2/FontFileParser read a font's table through GDI and, when GetFontData fails,
// read the last error before throwing): the error code of the last native call.
using System.Runtime.InteropServices;

internal static class Win32Native
{
    internal static int GetLastError()
    {
        return Marshal.GetLastWin32Error();
    }
}
