// Gap written from its callers (ImapClient2 through ReservedWordTables.coe/cnq/cod, as ImapFolderImpl's CreateFolder,
// SubscribeFolder and the unsubscribe step use them): an IMAP command that names one mailbox, "tag KEYWORD "mailbox"".
internal class MailboxCommand : ImapCommandBase
{
	private readonly byte[] keyword;

	internal MailboxCommand(byte[] keyword)
	{
		this.keyword = keyword;
	}

	protected override string WriteCommand(MailConnection connection, string mailbox)
	{
		string tag = connection.GetResponseBuffer().NextTag();
		connection.GetWriteBuffer().WriteString(tag);
		connection.GetWriteBuffer().WriteByte((byte)32);
		connection.GetWriteBuffer().Write(keyword);
		connection.GetWriteBuffer().WriteByte((byte)32);
		connection.GetWriteBuffer().WriteString(string.Format("\"{0}\"", mailbox));
		connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
		return tag;
	}
}
