// Fields of the IMAP session (ImapClient2.cs) that it uses and no chosen copy declares, and the names ImapFolderImpl
// calls its settings and steps by (forwarding to SecureTransport).
using System;
using System.Runtime.Remoting.Messaging;
using RenvoNex.IMap;

partial class ImapClient2
{
	// The client the session belongs to (host, credentials).
	private ImapFolderImpl qwf;
	// The connection to the server, made by Connect.
	private MailConnection qwh;
	// How the connection is secured (plain, SSL, STARTTLS).
	private ReadMode qwi;
	// The hierarchy delimiter of the server's folder names ("/" until LIST tells).
	private string qwj;
	// The login mechanisms of the one-argument constructor, made by the static constructor.
	private static IImapExtension[] qwg;

	/// <summary>
	/// Connects on a pool thread; EndConnect waits for it and rethrows its error.
	/// </summary>
	internal override IAsyncResult BeginConnect(string host, int port, ConnectState state, AsyncCallback callback, object asyncState)
	{
		Action connect = delegate { Connect(host, port); };
		return connect.BeginInvoke(callback, asyncState);
	}

	internal override void EndConnect(IAsyncResult result)
	{
		((Action)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
	}

	// The names ImapFolderImpl uses for the session's settings and steps (they forward to SecureTransport's members).
	internal System.Net.Security.RemoteCertificateValidationCallback lwx
	{
		get { return certificateValidator; }
		set { certificateValidator = value; }
	}

	internal bool lwv
	{
		get { return GetAllowRenegotiation(); }
		set { SetAllowRenegotiation(value); }
	}

	internal ICredentialProvider lws
	{
		get { return Transport; }
		set { Transport = value; }
	}

	internal bool __nb17ef6d19c7a5b1ee83b907c() { return GetAllowRenegotiation(); }
	internal void __n5feceb66ffc86f38d952786c(bool value) { SetAllowRenegotiation(value); }
	internal ICredentialProvider __n4523540f1504cd17100c4835() { return GetTransport(); }
	internal void __n5feceb66ffc86f38d952786c(ICredentialProvider value) { SetTransport(value); }
	internal int __n3fdba35f04dc8c462986c992() { return GetTimeoutMilliseconds(); }
	internal void __n4b227777d4dd1fc61c6f884f(int value) { SetTimeoutMilliseconds(value); }
	internal System.Security.Cryptography.X509Certificates.X509CertificateCollection __ne629fa6598d732768f7c726b() { return GetClientCertificates(); }
	internal void __n5feceb66ffc86f38d952786c(string host, int port) { Connect(host, port); }

	/// <summary>True while the connection to the server is open.</summary>
	internal bool __n4ec9599fc203d176a301536c() { return IsStreamReady(); }

	/// <summary>Closes the connection.</summary>
	internal void __n19581e27de7ced00ff1ce50b() { CloseStream(); }

	/// <summary>Run once when the client is set up (before any connection, where it does nothing).</summary>
	internal void __n4a44dc15364204a80fe80e90() { FlushStream(); }
}
