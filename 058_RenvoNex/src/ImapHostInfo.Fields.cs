// Fields of the IMAP client ImapHostInfo.cs that it uses and no chosen copy declares.
internal sealed partial class ImapHostInfo
{
	// The IMAP session, made by Initialize.
	private ImapSession session;
}
