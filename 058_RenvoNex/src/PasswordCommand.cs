internal class PasswordCommand : CommandBase
{
	internal PasswordCommand()
	{
	}

	/// <summary>
	/// Writes the password command.
	/// </summary>
	/// <param name="session">session</param>
	/// <param name="password">password</param>
	/// <returns>the name of the command.</returns>
	internal override string WriteCommand(SaslSessionClient session, string password)
	{
		string text = "PASS";
		// Writes the command, a space (byte 32), the password and CRLF; the password is sent as
		// given.
		session.GetWriteBuffer().Write(ProtocolRegistry.PassCommand);
		session.GetWriteBuffer().WriteByte(32);
		session.GetWriteBuffer().WriteString(password);
		session.GetWriteBuffer().Write(ProtocolRegistry.CrLfBytes);
		return text;
	}
}
