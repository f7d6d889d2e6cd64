// Fields of the IMAP connection (MailConnection.cs) that it uses and no chosen copy declares.
internal partial class MailConnection
{
	// The login methods the server offered (see ParseAuthMechanisms).
	internal ClientCapabilities Capabilities;

	// Set once a login succeeded.
	internal bool IsAuthenticated;

	// The IMAP client settings (host, credentials) the connection serves.
	internal ImapFolderImpl Options;
	// The session that made the connection (its security mode and certificate check).
	internal ImapClient2 Protocol;
	// The command tags handed out on this connection.
	internal ResponseTagQueue ResponseBuffer;
	// The reader of the server's replies, over the connection's stream.
	internal ResponseParser MailTransport;
	// The server end point and the pooled stream of the connection (kept for the login after connect).
	internal CacheRequest Target;
	internal Channel2 Socket2;
	// The server's CAPABILITY lines.
	internal string[] Response;

	// The names the IMAP command writers use for the write buffer.
	internal ByteBuffer GetWriter()
	{
		return GetWriteBuffer();
	}

	internal ByteBuffer gyk()
	{
		return GetWriteBuffer();
	}
}
