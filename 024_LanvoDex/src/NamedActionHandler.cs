/// <summary>
/// Reports an error message taken from GetErrorMessage through TiffTagReader, using the context's
/// reader and its Target. FailWithError reports, closes the session, then throws; Execute only
/// reports.
/// </summary>
internal class NamedActionHandler : ActionHandlerBase
{
    private ActionContext context;

    public NamedActionHandler(ActionContext context)
    {
        this.context = context;
    }

    public override void FailWithError()
    {
        string message = this.GetErrorMessage();
        TiffTagReader.ReportError(this.context.GetReader(), this.context.GetReader().Target, LanvoDex.Actions.PdfNamedAction.b("$Sr'N(`3\"", 18), LanvoDex.Actions.PdfNamedAction.b("#_'5l&2.", 18), new object[] { message });
        // The session is closed before the throw, because nothing after this line runs.
        this.context.Session.Close();
        throw new System.Exception(message);
    }

    public override void Execute()
    {
        string message = this.GetErrorMessage();
        // Reports the same message but leaves the session open and returns normally.
        TiffTagReader.Report(this.context.GetReader(), this.context.GetReader().Target, LanvoDex.Actions.PdfNamedAction.b("\\]I0;\u0001@)u\u000eO9ψ\u009c\u0081;7Zψ\u008c\u008f$$b'fjtE\u007fcdM\u0083ac~\u007fefhjGMı\u009d\u0087Ü\u008e\u0083ڊ\u0090譼u?%.%{nW}VYwYΤs??\u0087νʽɽ̽??ͽɽǽ̷", 11), LanvoDex.Actions.PdfNamedAction.b("=p~zxnw", 11), new object[] { message });
    }
}
