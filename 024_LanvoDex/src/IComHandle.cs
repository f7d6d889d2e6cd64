/*
 * A COM interface imported by IID with an IUnknown-based layout. Its methods map to vtable slots
 * in declaration order, so reordering them, including the two Lock overloads, would misroute
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;

[ComImport]
[Guid("B196B288-BAB4-101A-B69C-00AA00341D07")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComHandle
{
	void Lock();

	void Unlock();

	void Lock(int flags);

	void Release();
}
