internal abstract partial class CommandBase
{
	internal virtual ImapStatusResponse ProcessResponse(ImapStatusResponse response, string command)
	{
		return response;
	}

	internal CommandBase()
	{
	}

	/// <summary>
	/// The subclass writes the command into the session's write buffer and returns its name. The
	/// mapper then sends it and reads the reply, and ProcessResponse can post-process that reply.
	/// </summary>
	internal virtual ImapStatusResponse Execute(SaslSessionClient session, string argument)
	{
		string command = WriteCommand(session, argument);
		return ProcessResponse(ProtocolRegistry.Mapper.tcq(session, command), command);
	}

	/// <summary>
	/// Writes the command line (verb, argument, CRLF) into the session's write buffer and returns the verb.
	/// </summary>
	internal abstract string WriteCommand(SaslSessionClient session, string argument);

	internal virtual ImapStatusResponse Execute(SaslSessionClient session)
	{
		return Execute(session, null);
	}
}
