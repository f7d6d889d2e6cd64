/// <summary>
/// Extends the Windows Forms web browser with a zoom level and its own site object. The framework
/// calls CreateWebBrowserSiteBase to get the site, and the returned ExtendedWebBrowserSite also
/// implements IWebBrowserEvents, so calls made through that interface land there. ShowMessage
/// reports a result of zero and ShowHelp does nothing. Changing the zoom level stores it and then
/// calls into the ActiveX instance.
/// </summary>
internal class ExtendedWebBrowser : System.Windows.Forms.WebBrowser
  {
    /// <summary>
    /// Same value that SetZoomLevel passes as a literal to the ActiveX instance.
    /// </summary>
    private const int AmbientDownloadControlId = -5512;
    private int zoomLevel;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetZoomLevel()
    {
      return this.zoomLevel;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetZoomLevel(int level)
    {
      // Equal values return early, so setting the same level again makes no call into the ActiveX
      // instance.
      if (this.zoomLevel == level)
        return;
      // The field is written before the call below, so if the cast or the call throws,
      // GetZoomLevel already returns the new level.
      this.zoomLevel = level;
      ((BrowserControl) this.ActiveXInstance).__n5feceb66ffc86f38d952786c(-5512);
    }

    protected override System.Windows.Forms.WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
      // Returning the subclass here is what puts the IWebBrowserEvents implementation on the site
      // the hosted control is given.
      return (System.Windows.Forms.WebBrowserSiteBase) new ExtendedWebBrowserSite(this);
    }

    protected class ExtendedWebBrowserSite : System.Windows.Forms.WebBrowser.WebBrowserSite, BrowserInterop.IWebBrowserEvents
    {
      private System.Collections.Generic.Dictionary<int, System.Reflection.PropertyInfo> propertyCache;
      private ExtendedWebBrowser owner;

      public ExtendedWebBrowserSite(ExtendedWebBrowser browser)
        : base((System.Windows.Forms.WebBrowser) browser)
      {
        this.owner = browser;
      }

      void BrowserInterop.IWebBrowserEvents.ShowMessage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref BrowserInterop.ElementData hwnd, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string text, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string caption, [System.Runtime.InteropServices.In] uint type, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string helpFile, [System.Runtime.InteropServices.In] uint helpContext, [System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.LONG_PTR"), System.Runtime.InteropServices.Out] out int result)
      {
        // The out parameter must be assigned; zero is the only value it ever gets, and nothing
        // else happens.
        result = 0;
      }

      void BrowserInterop.IWebBrowserEvents.ShowHelp([System.Runtime.InteropServices.In, System.Runtime.InteropServices.ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref BrowserInterop.ElementData hwnd, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string helpFile, [System.Runtime.InteropServices.In] uint command, [System.Runtime.InteropServices.In] uint data, [System.Runtime.InteropServices.In] BrowserInterop.ElementDescriptor mousePosition, [System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object hitObject)
      {
      }
    }
  }
