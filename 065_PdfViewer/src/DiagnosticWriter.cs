/*
 * Writes error and informational messages to the standard error stream, filling the caller's
 * format string with its arguments through TextWriter.Write. Every method is virtual, so a
 * subclass can send output elsewhere.
 */
using System;
using System.IO;

internal class DiagnosticWriter
{
    public DiagnosticWriter()
    {
    }

    public virtual void WriteError(BufferDecoder decoder, string source, string format, params object[] args)
    {
        TextWriter writer = Console.Error;
        if (source != null)
        {
            writer.Write("", (object)source);
        }
        // Composite formatting fills the placeholders in format from args, so a message with
        // unmatched braces or a placeholder beyond the supplied arguments throws FormatException.
        writer.Write(format, args);
        writer.Write("");
    }

    public virtual void WriteErrorAt(BufferDecoder decoder, object position, string source, string format, params object[] args)
    {
    }

    public virtual void WriteMessage(BufferDecoder decoder, string source, string format, params object[] args)
    {
        TextWriter writer = Console.Error;
        if (source != null)
        {
            writer.Write("", (object)source);
        }
        writer.Write("");
        // Same formatting rules as WriteError, so the message text must be a valid composite
        // format string even when args is empty.
        writer.Write(format, args);
        writer.Write("");
    }

    public virtual void WriteMessageAt(BufferDecoder decoder, object position, string source, string format, params object[] args)
    {
    }
}
