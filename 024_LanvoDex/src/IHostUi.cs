/*
 * Declares a COM interface imported by GUID and based only on IUnknown, whose members receive
 * window, frame, accelerator message, URL and data-object arguments from native code. Because it
 * is ComImport, the member order fixes the vtable slots the native side calls, so adding, removing
 * or reordering members misroutes every later call.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;

[ComImport, Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IHostUi
{
    /// <summary>
    /// Members marked PreserveSig hand back the native HRESULT as a plain int, so the implementer
    /// chooses the status code instead of the interop layer turning it into an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ShowContextMenu(uint id, ref Session point, [MarshalAs(UnmanagedType.IUnknown)] object commandTarget, [MarshalAs(UnmanagedType.IDispatch)] object dispatch);

    /// <summary>
    /// The info structure is passed by reference so values written into it reach the native caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetHostInfo(ref LanvoDex.HtmlConverter.Natives.DOCHOSTUIINFO info);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ShowUI(uint id, IntPtr activeObject, IntPtr commandTarget, IntPtr frame, IntPtr document);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int HideUI();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int UpdateUI();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int EnableModeless(int enable);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int OnDocWindowActivate(int activate);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int SetOptions(int options);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ResizeBorder(ref NativeRectangle border, [MarshalAs(UnmanagedType.Interface)] IntPtr window, int frameWindow);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int TranslateAccelerator(ref LanvoDex.HtmlConverter.Natives.tagMSG message, ref Guid group, uint commandId);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetOptionKeyPath(ref string key, uint reserved);

    /// <summary>
    /// Unlike its neighbours, GetDropTarget lacks PreserveSig, so a failing HRESULT surfaces as an
    /// exception and the void return hides the code.
    /// </summary>
    void GetDropTarget(IntPtr dropTarget, out IntPtr result);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetExternal(ref object external);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int TranslateUrl(uint translate, ref ushort url, IntPtr result);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int FilterDataObject(IDataObject source, ref IDataObject result);
}
