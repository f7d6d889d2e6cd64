// Fields of the IMAP connection (MailConnection.cs) that it uses and no chosen copy declares.
internal partial class MailConnection
{
	// The login methods the server offered (see ParseAuthMechanisms).
	internal ClientCapabilities Capabilities;

	// Set once a login succeeded.
	internal bool IsAuthenticated;
}
