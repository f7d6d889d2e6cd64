using RenvoNex.Base;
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
		string command = __n5feceb66ffc86f38d952786c(session, argument);
		return ProcessResponse(ProtocolRegistry.Mapper.tcq(session, command), command);
	}

	internal virtual ImapStatusResponse Execute(SaslSessionClient session)
	{
		return Execute(session, null);
	}
}
