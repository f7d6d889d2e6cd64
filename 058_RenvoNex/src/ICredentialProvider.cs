// Written from its callers (SecureTransport, ServerConnection, MailConnection, ClientSettings, ImapFolderImpl, SASL sessions):
// the credentials a mail client gives its login; LoginCredential implements it.
using System.Net;

internal interface ICredentialProvider
{
	NetworkCredential GetCredential(string host, int port, string authenticationType);

	bool IsSameCredential(object comparand);
}
