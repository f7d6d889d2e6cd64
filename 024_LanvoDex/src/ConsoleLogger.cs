using System;

/// <summary>Writes decoder messages to the standard error stream.</summary>
internal class ConsoleLogger
{
	/// <summary>Outputs a message to standard error</summary>
	/// <param name="owner">The object that is calling the method.</param>
	/// <param name="function">
	/// The method in which the call to error is made (may be <code>null</code>).
	/// </param>
	/// <param name="fmt">Format string.</param>
	/// <param name="args">Format arguments.</param>
	public virtual void Log(CodecHelper owner, string function, string fmt, params object[] args)
	{
		System.IO.TextWriter stderr = System.Console.Error;
		if (function != null)
		{
			stderr.Write("{0}: ", function);
		}
		stderr.Write(fmt, args);
		stderr.Write("\n");
	}

	public virtual void Log(CodecHelper owner, object client_data, string function, string msg, params object[] args)
	{
	}

	public virtual void Warn(CodecHelper owner, string function, string fmt, params object[] args)
	{
		System.IO.TextWriter stderr = System.Console.Error;
		if (function != null)
			stderr.Write("{0}: ", function);
		stderr.Write(LanvoDex.Actions.PdfNamedAction.b("", 15));
		stderr.Write(fmt, args);
		stderr.Write("\n");
	}

	public virtual void Warn(CodecHelper owner, object client_data, string function, string msg, params object[] args)
	{
	}
}
