// Written from its caller (MailConnection.Connect): the TLS stream the IMAP connection wraps its socket stream in,
// authenticated as client to the host with the client certificates; the caller's callback (else the default rules)
// checks the server certificate.
using System.IO;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

internal class ClientTlsStream : SslStream
{
	internal ClientTlsStream(string host, Stream inner, X509CertificateCollection clientCertificates, CacheRequest target, ImapFolderImpl options, object state, RemoteCertificateValidationCallback validator)
		: base(inner, false, validator)
	{
		AuthenticateAsClient(host, clientCertificates ?? new X509CertificateCollection(), SslProtocols.Tls12, false);
	}
}
