/*
 * Imported COM interface, identified by its Guid and reached through IUnknown. It declares the
 * callbacks for a hosted component's UI: context menus, host info, showing and hiding UI, window
 * activation, border resizing, accelerators, option keys, drop targets, external objects, URL
 * translation and data-object filtering. The runtime binds these methods to vtable slots in
 * declaration order, so reordering, adding or removing members breaks calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
[ComImport()]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IHostUiHandler
{
    /// <summary>
    /// With PreserveSig, the raw HRESULT comes back as an int instead of being thrown as an
    /// exception, so success or failure travels in the return value.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ShowContextMenu(uint menuId, ref spr5631 point, [MarshalAs(UnmanagedType.IUnknown)] object commandTarget, [MarshalAs(UnmanagedType.IDispatch)] object element);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetHostInfo(ref LanvoDex.HtmlConverter.Natives.DOCHOSTUIINFO info);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ShowUI(uint id, nint activeObject, nint commandTarget, nint frame, nint document);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int HideUI();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int UpdateUI();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int EnableModeless(int enable);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int OnDocWindowActivate(int activate);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int OnFrameWindowActivate(int activate);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ResizeBorder(ref spr1399 border, [MarshalAs(UnmanagedType.Interface)] nint window, int frameWindow);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int TranslateAccelerator(ref LanvoDex.HtmlConverter.Natives.tagMSG message, ref Guid group, uint commandId);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetOptionKeyPath(ref string key, uint reserved);

    /// <summary>
    /// This method has no PreserveSig, so the runtime converts a failing HRESULT into an exception
    /// and passes the produced value back through the out parameter.
    /// </summary>
    void GetDropTarget(nint dropTarget, out nint result);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetExternal(ref object external);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int TranslateUrl(uint translate, ref ushort url, nint result);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int FilterDataObject(System.Windows.Forms.IDataObject source, ref System.Windows.Forms.IDataObject result);
}
