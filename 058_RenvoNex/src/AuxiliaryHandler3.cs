// Written from its callers (ReservedWordTables.AuxInstance03 = coe, ImapClient2's unsubscribe step): the IMAP
// UNSUBSCRIBE command, "tag UNSUBSCRIBE mailbox", the name written as SUBSCRIBE (HeaderLineWriter) writes it.
internal class AuxiliaryHandler3 : ImapCommandBase
{
	internal AuxiliaryHandler3()
	{
	}

	protected override string WriteCommand(MailConnection connection, string mailbox)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().Write(tag);
		connection.GetWriteBuffer().Write(32);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes17);
		connection.GetWriteBuffer().Write(32);
		connection.GetWriteBuffer().Write(mailbox);
		connection.GetWriteBuffer().Write(ReservedWordTables.LineEnding);
		return tag;
	}
}
