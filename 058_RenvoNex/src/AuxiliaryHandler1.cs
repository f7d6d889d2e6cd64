// Written from its callers (ReservedWordTables.AuxInstance01 = cnq, ImapClient2 through ImapFolderImpl.CreateFolder) and
// its twin in the other client copy (QuotedParameterWriter): the IMAP CREATE command, "tag CREATE "mailbox"".
internal class AuxiliaryHandler1 : ImapCommandBase
{
	internal AuxiliaryHandler1()
	{
	}

	protected override string WriteCommand(MailConnection connection, string mailbox)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().Write(tag);
		connection.GetWriteBuffer().Write(32);
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes04);
		connection.GetWriteBuffer().Write(32);
		// Byte 34 is the double quote around the mailbox name.
		connection.GetWriteBuffer().Write(34);
		connection.GetWriteBuffer().Write(mailbox);
		connection.GetWriteBuffer().Write(34);
		connection.GetWriteBuffer().Write(ReservedWordTables.LineEnding);
		return tag;
	}
}
