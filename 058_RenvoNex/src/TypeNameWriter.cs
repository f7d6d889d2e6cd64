/// <summary>
/// Writes a fresh tag from the response buffer, a space, then two reserved-word byte tables, and
/// returns that tag to the caller.
/// </summary>
internal class TypeNameWriter : ImapCommandBase
{
	internal TypeNameWriter()
	{
	}

	protected override string WriteCommand(MailConnection connection, string command)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().Write(tag);
		connection.GetWriteBuffer().Write(32);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes02);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
		return tag;
	}
}
