// Written from its caller (ImapClient2.RenameFolder through ReservedWordTables.SharedInstance15): the IMAP RENAME
// command; the argument holds both mailbox names.
internal class AuxiliaryHandler2 : ImapCommandBase
{
	internal AuxiliaryHandler2()
	{
	}

	protected override string WriteCommand(MailConnection connection, string names)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteString(tag);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes15);
		connection.GetWriteBuffer().WriteByte(32);
		connection.GetWriteBuffer().WriteString(names);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
		return tag;
	}
}
