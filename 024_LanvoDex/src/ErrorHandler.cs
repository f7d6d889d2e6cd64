/*
 * Sends decoder errors and warnings to the context's owner through BinaryHelpers. An error also
 * aborts the shared Common state and then throws, so ErrorExit never returns normally.
 */
using System;

class ErrorHandler : ActionHandlerBase2
{
    private ErrorContext context;

    public ErrorHandler(ErrorContext context)
    {
        this.context = context;
    }

    // Error exit handler
    public override void ErrorExit()
    {
        string msg = FormatMessage();
        BinaryHelpers.ReportError(context.GetOwner(), context.GetOwner().Context, "", @"libjpeg could not be resolved: {0}", new object[] { msg });
        // Abort must come before the throw, since nothing after it runs.
        context.Common.Abort();
        throw new Exception(msg);
    }

    // Actual output of a warning message
    public override void Warning()
    {
        string msg = FormatMessage();
        BinaryHelpers.ReportWarning(context.GetOwner(), context.GetOwner().Context, "", @"{0:000}: {1}", new object[] { msg });
    }
}
