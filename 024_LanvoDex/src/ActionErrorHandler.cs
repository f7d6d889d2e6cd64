/*
 * Passes an error message taken from the base class to the output buffer: one override sends it to
 * a helper, calls qhy.ibd and throws, the other only sends it to another helper.
 */
using System;

internal class ActionErrorHandler : ActionHandlerBase2
{
    private OutputBuffer2 output;

    public ActionErrorHandler(OutputBuffer2 A_0)
    {
        this.output = A_0;
    }

    public override void __n4e07408562bedb8b60ce05c1()
    {
        string str = __nef2d127de37b942baad06145();
        BinaryHelpers.hyg(this.output.qiy(), this.output.qiy().Context, LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15), new object[] { str });
        this.output.qhy.ibd();
        // Callers receive the same message as a plain Exception.
        throw new Exception(str);
    }

    public override void ReportAndContinue()
    {
        string str = __nef2d127de37b942baad06145();
        // No throw here, so control returns to the caller.
        BinaryHelpers.hyc(this.output.qiy(), this.output.qiy().Context, LanvoDex.Actions.PdfNamedAction.b("", 0x13), LanvoDex.Actions.PdfNamedAction.b("", 0x13), new object[] { str });
    }
}
