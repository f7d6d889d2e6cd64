/*
 * Reports an outcome by formatting a message and writing it to the context's output. On failure it
 * writes the message as a line, aborts the context's instance and then throws the same message as
 * an exception.
 */
using System;

internal class FailureHandler : ActionBase3
{
    private RenderContext6 context;

    public FailureHandler(RenderContext6 context)
    {
        this.context = context;
    }

    public override void ReportFailure()
    {
        string message = FormatMessage();
        PdfByteHelper.WriteFormattedLine(context.GetOutput(), context.GetOutput().FormatProvider, "", "", new object[] { message });
        // Abort runs before the throw, so the instance is aborted even when a caller catches the
        // exception.
        context.Instance.Abort();
        throw new Exception(message);
    }

    public override void ReportSuccess()
    {
        string message = FormatMessage();
        PdfByteHelper.WriteFormatted(context.GetOutput(), context.GetOutput().FormatProvider, "", "", new object[] { message });
    }
}
