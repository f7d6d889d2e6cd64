// Stand-in for the Internet Explorer HTML document COM interop types (Microsoft.mshtml): the browser
// engine cannot be had here. Only the types 023_PrideNexDesktop's sign-in window names.
namespace mshtml
{
    public interface IHTMLEventObj
    {
    }

    public delegate bool HTMLDocumentEvents2_oncontextmenuEventHandler(IHTMLEventObj pEvtObj);

    public interface HTMLDocumentEvents2_Event
    {
        event HTMLDocumentEvents2_oncontextmenuEventHandler oncontextmenu;
    }
}
