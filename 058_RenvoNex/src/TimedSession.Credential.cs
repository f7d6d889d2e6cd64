// Members of TimedSession written from their caller (MailConnection): the credential the pooled connection was
// logged in with, so a connection of another user is not reused.
internal partial class TimedSession
{
	internal ICredentialProvider Credentials;
}
