/// <summary>
/// Extends the WinForms WebBrowser with an integer setting and a custom site object.
/// CreateWebBrowserSiteBase gives the control an ExtendedWebBrowserSite, which also implements the
/// COM interface IBrowserCallbacks declared in NativeInterop, so that interface is available from
/// the site object. SetClientSetting stores a new value and then calls the control's ActiveX
/// instance with the ambient download-control id, while GetClientSetting returns the stored value.
/// NativeInterop holds the interface and the structs its methods take.
/// </summary>
internal class ExtendedWebBrowser : System.Windows.Forms.WebBrowser
{
    private const int AmbientDownloadControlId = -5512;

    private int clientSetting;

    /// <summary>
    /// 使用自定义的WebBrowserSiteBase对象。
    /// </summary>
    protected override System.Windows.Forms.WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
        // WinForms calls this when it builds the control's site, and returning the extended site
        // is what puts IBrowserCallbacks on that site.
        return new ExtendedWebBrowserSite(this);
    }

    public int GetClientSetting()
    {
        return clientSetting;
    }

    public void SetClientSetting(int value)
    {
        // An unchanged value returns early, so repeating the same number makes no ActiveX call.
        if (clientSetting == value)
        {
            return;
        }
        clientSetting = value;
        // ActiveXInstance is null until the native browser exists, and the cast throws
        // InvalidCastException unless the instance is a BrowserActiveXObject, so this must run
        // after the browser is created. The field is already updated at this point, so if the call
        // throws, clientSetting still holds the new value.
        BrowserActiveXObject activeXObject = (BrowserActiveXObject)this.ActiveXInstance;
        activeXObject.__n5feceb66ffc86f38d952786c(AmbientDownloadControlId);
    }

    public ExtendedWebBrowser()
    {
    }

    /// <summary>
    /// 自定义的WebBrowserSiteBase对象.
    /// </summary>
    protected class ExtendedWebBrowserSite : System.Windows.Forms.WebBrowser.WebBrowserSite, NativeInterop.IBrowserCallbacks
    {
        private System.Collections.Generic.Dictionary<int, System.Reflection.PropertyInfo> propertyCache;

        /// <summary>
        ///指向外层ExtendedWebBrowser类.
        /// </summary>
        private ExtendedWebBrowser owner;

        public ExtendedWebBrowserSite(ExtendedWebBrowser browser) : base(browser)
        {
            owner = browser;
        }

        /// <summary>
        /// Shows nothing and sets result to 0 for every message.
        /// </summary>
        void NativeInterop.IBrowserCallbacks.ShowMessage(ref NativeInterop.NativeEventData window, string text, string caption, uint type, string helpFile, uint helpContext, out int result)
        {
            result = 0;
        }

        void NativeInterop.IBrowserCallbacks.ShowHelp(ref NativeInterop.NativeEventData window, string helpFile, uint command, uint data, NativeInterop.NativeBuffer position, object hit)
        {
        }
    }
}
internal class NativeInterop
{
    public NativeInterop()
    {
    }

    /// <summary>
    /// Sequential layout with 4-byte packing, so the fields are marshalled in the order Low,
    /// values, High.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct NativeBuffer
    {
        public int Low;

        private long[] values;

        public int High;
    }

    /// <summary>
    /// Has no StructLayout attribute; C# structs default to sequential layout with default packing.
    /// </summary>
    public struct NativeIndexBlock
    {
        public int Start;

        private int[] items;

        public int End;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct NativeEventData
    {
        private string name;
        private bool[] flags;
        private bool handled;
        public int Value;
        public NativeIndexBlock Block;
    }

    /// <summary>
    /// Declares an existing COM interface by its GUID. Because it derives from IUnknown, the method
    /// order here is the vtable order and must not change.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("C4D244B0-D43E-11CF-893B-00AA00BDCE1A")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBrowserCallbacks
    {
        /// <summary>
        /// ComAliasName only records an alias and does not change marshalling; the string arguments
        /// are marshalled as LPWStr.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowMessage([System.Runtime.InteropServices.In][System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref NativeEventData window, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string text, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string caption, [System.Runtime.InteropServices.In] uint type, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string helpFile, [System.Runtime.InteropServices.In] uint helpContext, [System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.LONG_PTR")] out int result);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowHelp([System.Runtime.InteropServices.In][System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref NativeEventData window, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string helpFile, [System.Runtime.InteropServices.In] uint command, [System.Runtime.InteropServices.In] uint data, [System.Runtime.InteropServices.In] NativeBuffer position, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object hit);
    }
}
