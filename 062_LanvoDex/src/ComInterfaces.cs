/*
 * Declares three imported COM interfaces, each bound by its Guid to a native interface that
 * derives straight from IUnknown, so the runtime calls their methods through vtable slots taken in
 * declaration order. Methods marked PreserveSig return the native HRESULT as an int for the caller
 * to check, while the unmarked methods of IOleObjectSink turn a failing HRESULT into an exception.
 */
using System;
using System.Runtime.InteropServices;

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
[ComVisible(false)]
internal interface IComSegmentReader
{
	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int ReadSegment(ref IntPtr first, ref IntPtr second, ref IntPtr third);
}

[ComImport]
[Guid("00000112-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IOleObjectSink
{
	/// <summary>
	/// Declaration order fixes each method's vtable slot, so inserting, removing or reordering
	/// members sends calls to the wrong native method.
	/// </summary>
	void Attach(ComReference reference);
	void Detach(ComReference reference);
	void Bind(object first, object second);
	void Activate(uint value);
	void Open(uint verb, object target);
	void Show(uint first, uint second, object target);
	void Drop(System.Windows.Forms.IDataObject data, bool flag, uint reserved);
	void Paste(uint format, System.Windows.Forms.IDataObject data);
	void Transfer(uint first, uint second, object target, uint third, uint fourth, uint fifth);
	void Release(object target);
	void Begin();
	void End();
	void Resume(uint value);
	void Connect(uint first, uint second);
	void Disconnect(uint first, uint second);
	void Advise(uint first, uint second);
	void Register(object target, uint cookie);
	void Unadvise(uint cookie);
	void Revoke(object target);
	void Notify(uint first, uint second);
	void Forward(object target);
}

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
[ComVisible(true)]
internal interface IComStreamAccess
{
	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Seek([In] IntPtr position);

	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int GetPosition(out IntPtr position);

	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Read([In] [MarshalAs(UnmanagedType.LPWStr)] string name, out uint value, [In] uint flags);

	/// <summary>
	/// buffer is marshalled as a raw pointer, so the caller owns and sizes its memory; size goes in
	/// and comes back by reference.
	/// </summary>
	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Write([In] [MarshalAs(UnmanagedType.LPWStr)] string name, [Out] IntPtr buffer, [In] [Out] ref uint size, [In] ref uint flags);

	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Copy([In] [MarshalAs(UnmanagedType.LPWStr)] string name, uint action, IntPtr policy, uint policySize, IntPtr context, uint contextSize, uint flags, uint reserved);

	/// <summary>
	/// policy and policySize come back as out values, so the caller receives a native pointer
	/// together with its length.
	/// </summary>
	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Create([In] [MarshalAs(UnmanagedType.LPWStr)] string name, ref Guid key, out IntPtr policy, out uint policySize, IntPtr context, uint contextSize, uint reserved);

	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Open(uint zone, [In] [MarshalAs(UnmanagedType.LPWStr)] string pattern, uint flags);

	[PreserveSig]
	[return: MarshalAs(UnmanagedType.I4)]
	int Enumerate([In] uint zone, out System.Runtime.InteropServices.ComTypes.IEnumString names, [In] uint flags);
}
