/*
 * Passes the message text from the base handler's __nef2d127de37b942baad06145 to a PdfByteHelper
 * call on the host's acuw object; the first override then calls host.acsl.hal and throws that
 * text, while ReportWarning uses gxc and returns.
 */
using LanvoDex.Actions;

internal class ErrorReporter : ActionHandlerBase
{
    private RenderHost host;

    public ErrorReporter(RenderHost A_0)
    {
        host = A_0;
    }

    public override void __n4e07408562bedb8b60ce05c1()
    {
        int symbol = 0;
        string text = __nef2d127de37b942baad06145();
        PdfByteHelper.gxg(host.acuw(), host.acuw().gwa, PdfNamedAction.b("", symbol), PdfNamedAction.b("", symbol), text);
        host.acsl.hal();
        throw new global::System.Exception(text);
    }

    public override void ReportWarning()
    {
        int symbol = 15;
        string text = __nef2d127de37b942baad06145();
        PdfByteHelper.gxc(host.acuw(), host.acuw().gwa, PdfNamedAction.b("", symbol), PdfNamedAction.b("", symbol), text);
    }
}
