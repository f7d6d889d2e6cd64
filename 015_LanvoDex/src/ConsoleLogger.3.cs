/*
 * Writes log messages and errors to the standard error stream, formatting the caller's format
 * string and arguments with TextWriter.Write and, when a source is given, first writing it through
 * a format from PdfNamedAction.b. The stream argument is never read, and both overloads that take
 * a context return without writing anything.
 */
using System;
using System.IO;

internal class ConsoleLogger
{
    public virtual void WriteMessage(StreamHelper stream, string source, string format, params object[] args)
    {
        TextWriter writer = System.Console.Error;
        if (source != null)
        {
            writer.Write(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)source);
        }

        writer.Write(format, args);
        writer.Write(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public virtual void WriteMessage(StreamHelper stream, object context, string source, string format, params object[] args)
    {
        return;
    }

    public virtual void WriteError(StreamHelper stream, string source, string format, params object[] args)
    {
        TextWriter writer = System.Console.Error;
        if (source != null)
        {
            writer.Write(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)source);
        }

        // Unlike WriteMessage, WriteError also writes the b("", 10) string before the formatted
        // text, so the error text sits between two copies of it.
        writer.Write(LanvoDex.Actions.PdfNamedAction.b("", 10));
        writer.Write(format, args);
        writer.Write(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public virtual void WriteError(StreamHelper stream, object context, string source, string format, params object[] args)
    {
        return;
    }
}
