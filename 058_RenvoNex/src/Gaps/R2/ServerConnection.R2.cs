// Members of ServerConnection written from their callers (SecureTransport.CloseStream): ending the session;
// the SMTP connection (DataStream) overrides it to say QUIT first.
internal partial class ServerConnection
{
	internal virtual void __n5feceb66ffc86f38d952786c()
	{
		CloseInternal();
	}
}
