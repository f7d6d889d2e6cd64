/*
 * Reports an action's message to the document log held by the stored context; an error also resets
 * the context's host and then throws, while a warning only reports.
 */
using LanvoDex.Actions;
using System;

internal class ViewerActionHandler : ActionHandlerBase
{
    private ActionContext2 _context;

    public ViewerActionHandler(ActionContext2 context)
    {
        this._context = context;
    }

    public override void LogError()
    {
        string message = this.GetMessage();
        PdfByteHelper.ReportError(this._context.GetDocument(), this._context.GetDocument().Log, PdfNamedAction.DecryptString("", 1), PdfNamedAction.DecryptString("", 1), new object[] { message });
        // The host is reset before the throw, so callers catching the exception see it already
        // reset.
        this._context.Host.Reset();
        throw new Exception(message);
    }

    public override void LogWarning()
    {
        string message = this.GetMessage();
        // Unlike LogError, nothing is reset or thrown, so execution continues.
        PdfByteHelper.ReportWarning(this._context.GetDocument(), this._context.GetDocument().Log, PdfNamedAction.DecryptString("", 6), PdfNamedAction.DecryptString("", 6), new object[] { message });
    }
}
