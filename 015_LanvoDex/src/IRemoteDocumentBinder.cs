/*
 * COM IUnknown interface with one Authenticate method taking window, user-name and password
 * pointers by reference.
 */
using System;
using System.Runtime.InteropServices;

[ComImport]
[ComVisible(false)]
[Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IRemoteDocumentBinder
{
    /// <summary>
    /// PreserveSig returns the status code instead of throwing.
    /// </summary>
    [PreserveSig]
    [return: MarshalAs(UnmanagedType.I4)]
    int Authenticate(ref IntPtr windowHandle, ref IntPtr userName, ref IntPtr password);
}
