// Written from its callers (ImapClient2's login mechanisms, MailConnection.IsMechanismSupported, which pairs it with
// the server's AUTH=XOAUTH2): the IMAP XOAUTH2 login mechanism, over the shared XOAUTH2 base.
internal class ImapMoveExtension : OAuth2MechanismBase
{
	internal ImapMoveExtension()
	{
	}
}
