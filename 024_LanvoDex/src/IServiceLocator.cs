/*
 * Declares a COM interface, based on IUnknown, for requesting a service by service ID and
 * interface ID.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, ComVisible(false), Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IServiceLocator
{
    /// <summary>
    /// With PreserveSig, the call returns the HRESULT as an int instead of throwing, and the
    /// instance comes back as an unmanaged pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I4)]
    [PreserveSig]
    int QueryService(ref Guid serviceId, ref Guid interfaceId, out IntPtr instance);
}
