/*
 * Sends log text to the diagnostics writer that is current in ComponentFactory, looked up again on
 * every Sink access. Formatted, error and exception messages are written only when detail logging
 * is enabled. WriteMessage only checks IsEnabled and writes the text unchanged.
 */
using System;
using LanvoDex.Actions;

internal class MessageLogger : IMessageLog
{
    private LogWriter Sink
    {
        get
        {
            return ComponentFactory.Current.Diagnostics.Writer;
        }
    }

    public MessageLogger()
    {}

    public void WriteFormatted(string message)
    {
        if (Sink.IsDetailEnabled)
        {
            Sink.WriteDetail(string.Format(PdfNamedAction.DecryptString("", 15), message));
        }
    }

    void IMessageLog.Write(string message)
    {
        this.WriteFormatted(message);
    }

    public void ReportError(string message, Exception exception)
    {
        if (Sink.IsDetailEnabled)
        {
            // When detail logging is enabled, a null exception makes ToString throw
            // NullReferenceException.
            Sink.Write(string.Format(PdfNamedAction.DecryptString("", 5), message, exception.ToString()));
        }
    }

    public void ReportException(Exception exception)
    {
        if (Sink.IsDetailEnabled)
        {
            Sink.Write(string.Format(PdfNamedAction.DecryptString("", 19), exception.ToString()));
        }
    }

    public void WriteMessage(string message)
    {
        if (Sink.IsEnabled)
        {
            Sink.Write(message);
        }
    }
}
