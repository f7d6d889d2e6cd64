/*
 * Both overrides share the SessionContext: each takes a message from ᜃ() and passes it to a
 * BufferDecoder call along with context.cij() and its ank value, and ReportFailure then calls
 * context.chk.bvf() and throws the message, while Dispatch returns normally.
 */
using System;

internal class RequestHandler : HandlerBase
{
    /// <summary>
    /// Set only by the constructor, so a null sessionContext makes both overrides throw
    /// NullReferenceException.
    /// </summary>
    private SessionContext context;

    ///<summary>
    ///构造函数
    ///</summary>
    public RequestHandler(SessionContext sessionContext)
    {
        context = sessionContext;
    }

    public override void ReportFailure()
    {
        System.String text;
        int num = 6;
        text = this.ᜃ();
        BufferDecoder.ᜁ(context.cij(), context.cij().ank, Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("y顂颓餋飲t", num), Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("常顗餎飞≈麦", num), new System.Object[]
        {
            text
        });
        context.chk.bvf();
        // The exception carries the same text that was passed to BufferDecoder.ᜁ.
        throw new System.Exception(text);
    }

    public override void Dispatch()
    {
        string text;
        int num = 15;
        text = this.ᜃ();
        BufferDecoder.ᜀ(context.cij(), context.cij().ank, Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("y顂颓餋飲t", num), Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("跰晝Заゟ׎", num), new System.Object[]
        {
            text
        });
    }
}
