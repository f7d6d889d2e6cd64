/*
 * Writes diagnostic messages to the standard error stream by formatting the caller's format string
 * with its arguments. When a module name is given, that name is written first, using a format
 * string obtained from PdfNamedAction.b. The overloads that also take clientData do nothing.
 */
using System;
using System.IO;

internal class ConsoleLogger
{
	public virtual void WriteWithPrefix(DiagnosticLog log, string module, string format, params object[] args)
	{
		TextWriter textWriter = global::System.Console.Error;
		// A null module only skips the module prefix. The message and the trailing text are still
		// written.
		if (module != null)
		{
			textWriter.Write(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)module);
		}
		textWriter.Write(format, args);
		textWriter.Write(LanvoDex.Actions.PdfNamedAction.b("", 10));
	}

	public virtual void WriteWithPrefix(DiagnosticLog log, object clientData, string module, string format, params object[] args)
	{
	}

	public virtual void WriteLineWithPrefix(DiagnosticLog log, string module, string format, params object[] args)
	{
		TextWriter textWriter = global::System.Console.Error;
		if (module != null)
		{
			textWriter.Write(LanvoDex.Actions.PdfNamedAction.b("", 0), (object)module);
		}
		textWriter.Write(LanvoDex.Actions.PdfNamedAction.b("", 0));
		textWriter.Write(format, args);
		textWriter.Write(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}

	public virtual void WriteLineWithPrefix(DiagnosticLog log, object clientData, string module, string format, params object[] args)
	{
	}
}
