/*
 * Declares four static kernel32 entry points called through platform invoke: reading the last
 * Win32 error code, classifying the characters of a string, converting a file time into a
 * caller-supplied structure, and formatting a system message. The class keeps no state.
 */
using System;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal sealed class KernelNativeMethods
{
    [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
    internal static extern uint GetLastError();

    [DllImport("kernel32.dll", EntryPoint = "GetStringTypeExW", CharSet = CharSet.Unicode)]
    internal static extern bool GetStringTypeExW(uint locale, StringInfoType infoType, string source, int length, [Out] ushort[] charTypes);

    [DllImport("kernel32.dll", EntryPoint = "FileTimeToSystemTime", CharSet = CharSet.Ansi)]
    internal static extern bool FileTimeToSystemTime(IntPtr fileTime, ref GlyphMetrics systemTime);

    [DllImport("kernel32.dll", EntryPoint = "FormatMessage", CharSet = CharSet.Ansi)]
    internal static extern uint FormatMessage(FormatMessageFlags flags, IntPtr source, uint messageId, uint languageId, ref IntPtr buffer, uint size, IntPtr arguments);
}
