// Fields of the IMAP session (ImapClient2.cs) that it uses and no chosen copy declares.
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
}
