/*
 * Declares Platform Invoke bindings to kernel32 for last-error codes, character classification,
 * file-time conversion and message formatting; the class keeps no state.
 */
using System;

using System.Runtime.InteropServices;
using System.Security;

using LanvoDex.Native;

internal sealed class NativeKernel
{
    /// <summary>
    /// Private, so code outside the class cannot create instances; the other members are static
    /// externs.
    /// </summary>
    private NativeKernel()
    {
    }

    [DllImport("kernel32.dll", EntryPoint="GetLastError")]
    internal static extern UInt32 GetLastError();

    [DllImport("kernel32.dll", EntryPoint="GetStringTypeExW", CharSet=CharSet.Unicode)]
    internal static extern Boolean GetStringTypeExW(
        UInt32 locale,
        StringInfoType dwInfoType,
        String lpSrcStr,
        Int32 cchSrc,
        [Out] UInt16[] lpCharType
        );

    [DllImport("kernel32.dll", EntryPoint="FileTimeToSystemTime", CharSet=CharSet.Ansi)]
    internal static extern Boolean FileTimeToSystemTime(
        IntPtr psFileTime,
        ref SystemTimeStruct psSystemTime
        );

    /// <summary>
    /// With CharSet.Ansi and inexact spelling, the runtime may bind this name to its A-suffixed
    /// export.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint="FormatMessage", CharSet=CharSet.Ansi)]
    internal static extern UInt32 FormatMessage(
        FormatMessageFlags dwFlags,
        IntPtr lpSource,
        UInt32 dwMessageID,
        UInt32 dwLanguageID,
        ref IntPtr lpBuffer,
        UInt32 nSize,
        IntPtr Arguments);
}
