/// <summary>
/// Writes diagnostic text to the standard error stream. WriteMessage prints an optional category
/// through a format string returned by DecryptString, then the formatted message, then a closing
/// string. Report does the same but also writes that closing string before the message. The
/// overloads that take a context argument have empty bodies, and no method here reads the source
/// argument.
/// </summary>
internal class ErrorReporter
{
    public virtual void WriteMessage(ByteArrayUtil source, string category, string format, params object[] args)
    {
        System.IO.TextWriter writer = System.Console.Error;
        // The finally block disposes the writer whether or not one of the Write calls throws.
        try
        {
            if (category != null)
            {
                writer.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue0d6\ue2ac\ue0e3\ue39a\ue3fa\ue3fd\ue4c8", 17), category);
            }
            // The caller's format and args go straight to TextWriter.Write, so composite
            // formatting rules apply and a placeholder without a matching argument throws
            // FormatException.
            writer.Write(format, args);
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue0de\ue2b7\ue0fc\ue388\ue3e3\ue3e7\ue4c8", 17));
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    /// <summary>
    /// This overload does nothing, so calls to it produce no output unless a subclass overrides it.
    /// </summary>
    public virtual void WriteMessage(ByteArrayUtil source, object context, string category, string format, params object[] args)
    {
    }

    public virtual void Report(ByteArrayUtil source, string category, string format, params object[] args)
    {
        System.IO.TextWriter writer = System.Console.Error;
        try
        {
            if (category != null)
            {
                writer.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue0d6\ue2ac\ue0e3\ue39a\ue3fa\ue3fd\ue4c8", 1), category);
            }
            // The same string is written both before and after the message text.
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue0de\ue2b7\ue0fc\ue388\ue3e3\ue3e7\ue4c8", 1));
            writer.Write(format, args);
            writer.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("\ue0de\ue2b7\ue0fc\ue388\ue3e3\ue3e7\ue4c8", 1));
        }
        finally
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }
    }

    public virtual void Report(ByteArrayUtil source, object context, string category, string format, params object[] args)
    {
    }
}
