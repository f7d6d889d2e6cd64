/*
 * Turns the text from GetMessage into a diagnostic logged against the context's document and that
 * document's Location. Fail logs it as an error, resets the context's Output and then throws an
 * Exception carrying the same message, so a call to Fail never returns normally. Warn logs a
 * warning and returns.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Graphics;

internal class ExceptionReporter : ReporterBase
{
    private RenderContext2 context;

    public ExceptionReporter(RenderContext2 context)
    {
        this.context = context;
    }


    public override void Fail()
    {
        string message = GetMessage();
        DiagnosticLog.Error(context.GetDocument(), context.GetDocument().Location, LanvoDex.Actions.PdfNamedAction.b("㦍底蚍䞏堑꺓⎕ⲗꢙݛ嚝覟", 0), LanvoDex.Actions.PdfNamedAction.b("㦍底蚍䞏堑꺓⎕ⲗꢙݛ", 0), new object[] { message });
        context.Output.Reset();
        throw new System.Exception(message);
    }

    public override void Warn()
    {
        string message = GetMessage();
        DiagnosticLog.Warning(context.GetDocument(), context.GetDocument().Location, LanvoDex.Actions.PdfNamedAction.b("㦍底蚍䞏堑꺓⎕ⲗꢙݛ嚝覟", 7), LanvoDex.Actions.PdfNamedAction.b("㦍底蚍䞏堑꺓⎕ⲗꢙݛ", 7), new object[] { message });
    }

}
