// Written from its callers (CommandBase, ReaderService, CapabilityCommand, StartTlsCommand, TopResponseReader,
// Pop3UidlReader and the POP3 commands of this client): sends the command line a command wrote into the session's write
// buffer and reads the server's reply through the session's ResponseReader, either the one status line ("+OK", "-ERR"
// or the "+ " continuation) or a multi-line reply (status line, the lines, the closing "." line).
internal class MapperService
{
	internal MapperService()
	{
	}

	/// <summary>
	/// Single-line reply; the command name is the reply's tag.
	/// </summary>
	internal ImapStatusResponse tcq(SaslSessionClient session, string command)
	{
		session.Flush();
		return session.Reader().Connect(command).ExecuteSingle();
	}

	/// <summary>
	/// Multi-line reply: element 0 is the status line and, when it is "+OK", the last element is the closing "." line.
	/// A "-ERR" status is the only element.
	/// </summary>
	internal ImapStatusResponse[] tcs(SaslSessionClient session, string command)
	{
		session.Flush();
		return session.Reader().Connect(command).Execute();
	}

	internal ImapStatusResponse ExecuteSingleLine(SaslSessionClient session, string command)
	{
		return tcq(session, command);
	}

	internal ImapStatusResponse ReadResponse(SaslSessionClient session, string command)
	{
		return tcq(session, command);
	}

	internal ImapStatusResponse[] ExecuteMultiLine(SaslSessionClient session, string command)
	{
		return tcs(session, command);
	}

	internal ImapStatusResponse[] SendAndReceive(SaslSessionClient session, string command)
	{
		return tcs(session, command);
	}
}
