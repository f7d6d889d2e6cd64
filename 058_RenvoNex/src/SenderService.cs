// Written from its caller (SaslSessionClient's USER/PASS login through ProtocolRegistry.Sender): the POP3 USER command.
internal class SenderService : CommandBase
{
	internal SenderService()
	{
	}

	/// <summary>
	/// Writes "USER", a space, the user name and CRLF.
	/// </summary>
	internal override string WriteCommand(SaslSessionClient session, string userName)
	{
		string result = "USER";
		session.GetWriteBuffer().Write(ProtocolRegistry.UserCommand);
		session.GetWriteBuffer().WriteByte(32);
		session.GetWriteBuffer().WriteString(userName);
		session.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
		return result;
	}
}
