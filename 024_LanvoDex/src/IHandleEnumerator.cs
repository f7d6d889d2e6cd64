/*
 * A COM interface imported by IID with an IUnknown layout. PreserveSig makes Next return its raw
 * 32-bit status code rather than throwing an exception for failure codes. Its three handles are
 * passed by reference, so values flow both in and out.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
[ComVisible(false)]
internal interface IHandleEnumerator
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.I4)]
	int Next(ref nint first, ref nint second, ref nint third);
}
