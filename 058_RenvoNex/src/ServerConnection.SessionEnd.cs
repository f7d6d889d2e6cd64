// Members of ServerConnection written from their callers: ending the session (SecureTransport.CloseStream; the SMTP
// connection DataStream overrides it to say QUIT first), the pooled stream and connect-result factories its BeginConnect
// and MailConnection use, and the credential name ImapFolderImpl uses (gyg).
using System;

internal partial class ServerConnection
{
	internal virtual void __n5feceb66ffc86f38d952786c()
	{
		CloseInternal();
	}

	/// <summary>
	/// The pooled stream the connection pool makes for this kind of connection (the IMAP connection makes a
	/// TimedSession).
	/// </summary>
	internal virtual Channel2 CreateTransport(CacheEntry entry)
	{
		return new Channel2(entry, TimeSpan.MaxValue, false);
	}

	/// <summary>
	/// The result object of an asynchronous connect.
	/// </summary>
	internal virtual PendingRequest CreatePendingRequest(ServerConnection connection, string host, int port, ConnectState state, AsyncCallback callback, object asyncState)
	{
		return new PendingRequest(connection, host, port, state, callback, asyncState);
	}

	internal partial class PendingRequest
	{
		/// <summary>
		/// Called when the connect has finished; the connection kinds add their own steps.
		/// </summary>
		internal virtual void OnCompleted(bool completedSynchronously)
		{
		}

		// The connection the request connects (BeginConnect's this).
		private ServerConnection connection;

		/// <summary>
		/// Starts the connect BeginConnect returns at once (assumed: no copy holds it; plainest form): the
		/// connection's own synchronous connect (MailConnection.Connect, the SMTP session - the kinds that have their own
		/// asynchronous connect override BeginConnect) runs on a pool thread; the request then completes with null, or
		/// with the exception the connect threw.
		/// </summary>
		internal void Start(bool completedSynchronously)
		{
			System.Threading.ThreadPool.QueueUserWorkItem(delegate
			{
				object result = null;
				try
				{
					MailConnection mail = connection as MailConnection;
					if (mail == null)
					{
						throw new NotSupportedException("This connection has no asynchronous connect.");
					}
					mail.Connect(host, port);
				}
				catch (Exception e)
				{
					result = e;
				}
				OnCompleted(completedSynchronously);
				Complete(result);
			});
		}
	}

	/// <summary>
	/// The credentials the connection logs in with (the name ImapFolderImpl uses).
	/// </summary>
	internal ICredentialProvider gyg
	{
		get { return proxy; }
		set { proxy = value; }
	}
}
