/*
 * Hosts a WebBrowser control through a custom site object that also implements a COM callback
 * interface, so the native browser can pass its message-box and help requests to the site. The
 * control builds that site itself through CreateWebBrowserSiteBase, and the site's handlers return
 * without showing anything. PageZoom forwards changes to the underlying ActiveX object. The
 * BrowserInterop types describe the native callback signatures and the structures passed through
 * them.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Reflection;

internal class SiteWebBrowser : WebBrowser
{
    private const int ZoomCommand = -5512;

    private int mPageZoom;

    /// <summary>
    /// The WebBrowser base class calls this when it creates its site, and returning BrowserSite
    /// here is what puts the callback interface in front of the native control.
    /// </summary>
    protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
        return new BrowserSite(this);
    }

    public int PageZoom
    {
        get
        {
            return mPageZoom;
        }
        set
        {
            // Only a changed value reaches the ActiveX object, so setting the same zoom twice
            // makes no native call. The field is updated before the call, so it keeps the new
            // value even if the call throws.
            if (mPageZoom != value)
            {
                mPageZoom = value;
                // ActiveXInstance is only available once the native control exists, so setting
                // PageZoom before that fails at this call.
                IComHandle handle = (IComHandle)ActiveXInstance;
                handle.__n5feceb66ffc86f38d952786c(ZoomCommand);
            }
        }
    }

    protected class BrowserSite : WebBrowserSite, BrowserInterop.IBrowserCallbacks
    {
        private Dictionary<int, PropertyInfo> properties;
        private SiteWebBrowser owner;

        public BrowserSite(SiteWebBrowser browser)
            : base(browser)
        {
            this.owner = browser;
        }

        /// <summary>
        /// Sets result to 0 and displays nothing, so any message the native browser asks to show is
        /// dropped.
        /// </summary>
        void BrowserInterop.IBrowserCallbacks.ShowMessage(ref BrowserInterop.NativeRecord window, string text, string caption, uint type, string helpFile, uint helpContext, out int result)
        {
            result = 0;
        }

        /// <summary>
        /// Returns at once, so help requests from the native browser are ignored.
        /// </summary>
        void BrowserInterop.IBrowserCallbacks.ShowHelp(ref BrowserInterop.NativeRecord window, string helpFile, uint command, uint data, BrowserInterop.NativeBinding binding, object hit)
        {
            return;
        }
    }
}

class BrowserInterop
{
    /// <summary>
    /// Sequential layout with 4-byte packing fixes the field order and alignment used when this
    /// struct is marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct NativeRecord
    {
        public int Value;

        private int[] values;

        private int[] offsets;

        private string[] names;

        private int[] lengths;

        public NativeMetrics Metrics;
    }

    public struct NativeMetrics
    {
        private byte kind;

        public int Scale;

        private bool enabled;

        private float[] factors;

        private int[] sizes;

        public int Count;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct NativeBinding
    {
        public int Index;

        private int[] items;

        public int Length;
    }

    /// <summary>
    /// Because this is a ComImport interface based on IUnknown, its methods map to native slots by
    /// declaration order, so ShowMessage must stay before ShowHelp.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("C4D244B0-D43E-11CF-893B-00AA00BDCE1A")]
    public interface IBrowserCallbacks
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowMessage([In] [ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref NativeRecord window, [In] [MarshalAs(UnmanagedType.LPWStr)] string text, [In] [MarshalAs(UnmanagedType.LPWStr)] string caption, [In] uint type, [In] [MarshalAs(UnmanagedType.LPWStr)] string helpFile, [In] uint helpContext, [ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.LONG_PTR")] out int result);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowHelp([In] [ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref NativeRecord window, [In] [MarshalAs(UnmanagedType.LPWStr)] string helpFile, [In] uint command, [In] uint data, [In] NativeBinding binding, [Out] [MarshalAs(UnmanagedType.IDispatch)] object hit);
    }
}
