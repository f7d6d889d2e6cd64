/*
 * COM interface imported by GUID and based on IUnknown, with one method receiving references to
 * window, user name and password pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

[ComImport, ComVisible(false), Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IHostSecurityManager
{
	/// <summary>
	/// PreserveSig hands back the raw HRESULT as an int instead of raising an exception.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
    [return: MarshalAs(UnmanagedType.I4)]
	int Authenticate(ref IntPtr window, ref IntPtr userName, ref IntPtr password);
}
