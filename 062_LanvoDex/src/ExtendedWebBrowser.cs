/*
 * Hosts a WinForms WebBrowser through a custom site that implements IDocHostShowUi, so the
 * control's message-box requests return 0 and its help requests are ignored. SetSilent keeps an
 * int flag and calls Lock on the ActiveX instance with DispidAmbientDlControl, but only when the
 * value changes.
 */
using System.Windows.Forms;

internal class ExtendedWebBrowser : WebBrowser
{
    private const int DispidAmbientDlControl = -5512;

    private int silent;

    /// <summary>
    /// WebBrowser calls this to create its site; returning DocHostUiSite routes the control's UI
    /// callbacks into the handlers below.
    /// </summary>
    protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
        return new DocHostUiSite(this);
    }

    public int Silent()
    {
        return this.silent;
    }

    public void SetSilent(int value)
    {
        if (this.silent == value)
        {
            return;
        }

        this.silent = value;
        // ActiveXInstance is null until the control is created, and the cast requires the instance
        // to implement IComHandle.
        IComHandle handle = (IComHandle)this.ActiveXInstance;
        handle.Lock(DispidAmbientDlControl);
    }

    public ExtendedWebBrowser()
    {
    }

    protected class DocHostUiSite : WebBrowser.WebBrowserSite, NativeMethods.IDocHostShowUi
    {
        private ExtendedWebBrowser owner;

        public DocHostUiSite(ExtendedWebBrowser browser)
                : base(browser)
        {
            this.owner = browser;
        }

        void NativeMethods.IDocHostShowUi.ShowMessage(ref NativeMethods.ComRecord hwnd, string text, string caption, uint type, string helpFile, uint helpContext, out int result)
        {
            result = 0;
        }

        void NativeMethods.IDocHostShowUi.ShowHelp(ref NativeMethods.ComRecord hwnd, string helpFile, uint command, uint data, NativeMethods.ComPackedRecord mousePosition, object dispatch)
        {
        }
    }
}
