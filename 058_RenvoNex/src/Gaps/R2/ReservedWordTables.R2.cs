// Members of ReservedWordTables written from their callers (CommandRunner, HeaderLineWriter, ImapClient2): the line end
// of an IMAP command (CRLF, as ReservedWordBytes21) and the mailbox commands.
internal sealed partial class ReservedWordTables
{
	internal static byte[] LineEnding
	{
		get { return ReservedWordBytes21; }
	}

	// The mailbox commands ImapClient2 names: UNSUBSCRIBE (coe), CREATE (cnq) and SUBSCRIBE (cod).
	internal static MailboxCommand coe
	{
		get { return new MailboxCommand(ReservedWordBytes17); }
	}

	internal static MailboxCommand cnq
	{
		get { return new MailboxCommand(ReservedWordBytes04); }
	}

	internal static MailboxCommand cod
	{
		get { return new MailboxCommand(ReservedWordBytes18); }
	}
}
