// Written from its caller (MailConnection): the login methods an IMAP server offers in its CAPABILITY reply
// (Basic is the plain LOGIN command, the others the AUTH= mechanisms).
using System;

[Flags]
internal enum ClientCapabilities
{
	None = 0,
	Basic = 1,
	Login = 2,
	Plain = 4,
	Ntlm = 8,
	Gssapi = 16,
	XOAuth2 = 32,
}
