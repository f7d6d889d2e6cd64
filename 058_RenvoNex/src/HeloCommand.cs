class HeloCommand : ImapCommandBase
{
	internal HeloCommand()
	{
	}

	/// <summary>
	/// Writes the command.
	/// </summary>
	/// <param name="connection">the connection to write to.</param>
	/// <param name="value">not used.</param>
	/// <returns>the tag of the command.</returns>
	protected override string WriteCommand(MailConnection connection, string value)
	{
		// Writes the tag, a space, the keyword and the closing bytes; value is ignored.
		string text = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteByte(text);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes11);
		connection.GetWriteBuffer().WriteByte(ReservedWordTables.ReservedWordBytes21);
		return text;
	}
}
