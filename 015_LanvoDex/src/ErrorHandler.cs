/*
 * Sends formatted messages to the codec's error or warning reporting for the codec that the given
 * ProcessContext holds. Fail also aborts the session and throws, while Warn only reports.
 */
using System;

internal class ErrorHandler : MessageSinkBase
{
    private ProcessContext context;

    public ErrorHandler(ProcessContext context)
    {
        this.context = context;
    }

    public override void Fail()
    {
        string text = FormatMessage();
        ByteCodec.ReportError(context.GetCodec(), context.GetCodec().callTarget, "", "", new object[] { text });
        // The session is aborted before the throw, so the processing is stopped even if a caller
        // catches the exception, which carries the same text that was reported.
        context.Session.Abort();
        throw new Exception(text);
    }

    public override void Warn()
    {
        string text = FormatMessage();
        ByteCodec.ReportWarning(context.GetCodec(), context.GetCodec().callTarget, "", "", new object[] { text });
    }
}
