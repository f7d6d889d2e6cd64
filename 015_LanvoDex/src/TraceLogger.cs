/*
 * Sends log messages to a store reached through LogContext.Instance().Serializer().Store(). Each
 * method checks an enable flag on that store and only then appends text, as a caption for plain
 * messages and as a heading for errors, exceptions and raw text.
 */
using System;
using LanvoDex.Actions;
internal class TraceLogger : IErrorLogger
{
    [System.Runtime.CompilerServices.SpecialName]
    private INameSetter GetTarget()
    {
        // The chain is resolved anew on every call, so each logging method resolves it twice, once
        // for the check and once for the append.
        return LogContext.Instance().Serializer().Store();
    }

	void IErrorLogger.Log(string message)
	{
		// The interface call goes through the same formatted path as a direct call.
		this.LogFormatted(message);
	}

	public void LogFormatted(string message)
	{
		if (GetTarget().IsEnabled())
		{
			GetTarget().AppendCaption(string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜇᜰ᜴᜴᜴᜴᜵ᜳᜨᜢᜱᜠ᜴ᜣᜳᜨᜪᜰᜲ᜵᜴ᜣᜰᜨᜱᜨ᜴ᜥ᜴᜴ᜮᜦ᜴᜴᜴᜷ᜰ᜴ᜨ᜷᜗", 3), message));
		}
	}

	public void LogError(string message, System.Exception exception)
	{
		if (GetTarget().IsEnabled())
		{
			// Exception.ToString() includes the stack trace. A null exception throws here, but
			// only when logging is enabled.
			GetTarget().AppendHeading(string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜇᜳᜲᜦᜳᜫ᜞᜞ᜥ᜵ᜠ᜞ᜬᜠ᜞᜗᜘᜷ᜰ᜴᜷᜗᜗᜗᜗᜴ᜨᜰᜱᜨᜰ᜙ᜰᜧᜰᜰᜨᜥᜳᜦᜩᜱᜨᜰ", 7), message, exception.ToString()));
		}
	}

	public void LogException(System.Exception exception)
	{
		if (GetTarget().IsEnabled())
		{
			GetTarget().AppendHeading(string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜇᜰᜨᜱᜨᜰ᜷᜵ᜳᜨᜢᜪ᜴ᜦᜰᜨᜰ᜴ᜥᜢᜥᜰᜱᜲ᜵ᜱᜲ᜴ᜱᜨᜭᜰᜲᜳ᜵ᜫᜲ᜴ᜠᜠ᜴ᜥ᜞᜺ᜩᜰᜱᜨᜰ᜙ᜰᜧᜰᜰᜨᜥᜳᜦᜩᜱᜨᜰ", 4), exception.ToString()));
		}
	}

	public void LogRaw(string message)
	{
		// Raw messages depend on a separate flag and are appended without any formatting.
		if (GetTarget().IsRawEnabled())
		{
			GetTarget().AppendHeading(message);
		}
	}

    public TraceLogger()
    {
    }
}
