internal class DeleteCommand : CommandBase
{
	internal DeleteCommand()
	{
	}

	/// <summary>
	/// Writes "DELE", a space (byte 32), the argument and CRLF. The argument is written exactly as
	/// it is given.
	/// </summary>
	internal override string WriteCommand(SaslSessionClient session, string argument)
	{
		string command = "DELE";
		session.GetWriteBuffer().xiz(ProtocolRegistry.DeleCommand);
		session.GetWriteBuffer().xiz(32);
		session.GetWriteBuffer().xiz(argument);
		session.GetWriteBuffer().xiz(ProtocolRegistry.CrLfBytes);
		return command;
	}
}
