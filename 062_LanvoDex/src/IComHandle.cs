/*
 * Declares a COM interface derived from IUnknown and identified by a fixed Guid.
 */
using System.Runtime.InteropServices;

[ComImport]
[Guid("B196B288-BAB4-101A-B69C-00AA00341D07")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComHandle
{
	/// <summary>
	/// These slots follow IUnknown's three methods in declaration order, so reordering members
	/// changes which native method each call reaches.
	/// </summary>
	void Release();

	void AddRef();

	void Lock(int count);

	void Unlock();
}
