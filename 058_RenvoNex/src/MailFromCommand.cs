class MailFromCommand : ImapCommandBase
{
	internal MailFromCommand()
	{
	}

	/// <summary>
	/// Writes the command with its quoted argument.
	/// </summary>
	/// <param name="connection">the connection to write to.</param>
	/// <param name="value">the quoted argument.</param>
	/// <returns>the tag of the command.</returns>
	protected override string WriteCommand(MailConnection connection, string value)
	{
		// Layout is tag, space, keyword, space, the value in double quotes (byte 34), then a
		// closing byte sequence. Quotes inside value are not escaped here.
		string text = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteByte(text);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes16);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().WriteByte(34);
		connection.GetWriteBuffer().WriteByte(value);
		connection.GetWriteBuffer().WriteByte(34);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes21);
		return text;
	}
}
