/*
 * COM interface, identified by a fixed Guid and derived from IUnknown, that covers a document
 * host's handling of context menus, host info, showing and hiding UI, window activation, border
 * resizing, accelerator keys, option keys, drop targets, external objects, URL translation and
 * data-object filtering. The runtime binds members to native vtable slots in declaration order, so
 * reordering or removing one sends native calls to the wrong method.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanvoDex.HtmlConverter.Natives;

[global::System.Runtime.InteropServices.ComImport]
[global::System.Runtime.InteropServices.Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IHostUiHandler
{
	/// <summary>
	/// PreserveSig keeps this member, and every other except GetDropTarget, returning the raw
	/// HRESULT as the int, so an implementation reports success or failure by value rather than by
	/// throwing.
	/// </summary>
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int ShowContextMenu(uint id, ref NativePoint point, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object commandTarget, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)] object dispatch);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int GetHostInfo(ref DOCHOSTUIINFO info);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int ShowUi(uint id, nint activeObject, nint commandTarget, nint frame, nint document);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int HideUi();

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int UpdateUi();

	/// <summary>
	/// This flag, and those of the two activation methods, arrive as an int with nonzero meaning
	/// true, as in the native BOOL type.
	/// </summary>
	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int EnableModeless(int enable);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int OnDocWindowActivate(int activate);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int OnFrameWindowActivate(int activate);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int ResizeBorder(ref NativeRect border, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] nint window, int frameWindow);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int TranslateAccelerator(ref tagMSG message, ref Guid group, uint commandId);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int GetOptionKeyPath(ref string key, uint reserved);

	/// <summary>
	/// The only member without PreserveSig: the runtime reports success unless the implementation
	/// throws, and then the exception's HResult is returned to the native caller instead.
	/// </summary>
	void GetDropTarget(nint source, out nint target);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int GetExternal(ref object target);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int TranslateUrl(uint translate, ref ushort url, nint result);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	int FilterDataObject(IDataObject source, ref IDataObject result);
}
