// Written by its role: the AUTH command, the first helper of SmtpCommands (twin SmtpResponseClient, Transport in the
// left-out SmtpCommands.2 rendering: SendCommandWithArgument/SendCommand), over DataStream; DataStream.Authenticate sends
// its AUTH line and the answers to the server's challenges through it. Returns the reply; the caller checks the code.
internal class SettingsStore
{
	internal SettingsStore()
	{
	}

	/// <summary>AUTH, the mechanism and its initial data, one line.</summary>
	internal ReplyCode SendCommandWithArgument(DataStream stream, string argument, out string response)
	{
		if (stream.gym())
		{
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(SmtpCommands.AuthCommand);
		stream.gyk().xiz(argument);
		stream.gyk().xiz(SmtpCommands.CrLf);
		return SmtpCommands.ReplyParser.uao(stream, out response);
	}

	/// <summary>An answer to a server challenge: the text alone on its line.</summary>
	internal ReplyCode SendCommand(DataStream stream, string text, out string response)
	{
		if (stream.gym())
		{
			throw new System.InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(text);
		stream.gyk().xiz(SmtpCommands.CrLf);
		return SmtpCommands.ReplyParser.uao(stream, out response);
	}
}
