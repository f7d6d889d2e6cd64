/*
 * Reports errors for a named action through ErrorLogger2, using the viewer from the shared
 * DocumentContext4. Both paths log the BuildMessage text; the fatal path also resets the navigator
 * and throws.
 */
using System;

internal class NamedActionHandler : ActionBase
{
    private DocumentContext4 context;

    public NamedActionHandler(DocumentContext4 context)
    {
        this.context = context;
    }

    public override void ReportFatal()
    {
        string str;
        int num = 6;
        str = BuildMessage();
        ErrorLogger2.LogError(context.GetViewer(), context.GetViewer().ParentWindow, LanvoDex.Actions.PdfNamedAction.Decode("", num), LanvoDex.Actions.PdfNamedAction.Decode("", num), new object[] { str });
        // The reset runs before the throw, so it happens even though control then leaves through
        // the exception.
        context.Navigator.Reset();
        // The exception carries the same message that was just logged.
        throw new Exception(str);
    }

    public override void ReportNonFatal()
    {
        string str;
        int num = 8;
        str = BuildMessage();
        // Unlike ReportFatal, this only logs a warning and returns.
        ErrorLogger2.LogWarning(context.GetViewer(), context.GetViewer().ParentWindow, LanvoDex.Actions.PdfNamedAction.Decode("", num), LanvoDex.Actions.PdfNamedAction.Decode("", num), new object[] { str });
    }
}
