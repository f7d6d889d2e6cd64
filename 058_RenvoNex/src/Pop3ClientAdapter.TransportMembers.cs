// Members of the POP3 session (Pop3ClientAdapter.cs) that its base SecureTransport requires and no chosen copy declares.
using System;
using System.Runtime.Remoting.Messaging;

internal partial class Pop3ClientAdapter
{
	// The settings object (host, port, credentials) the adapter serves.
	private ClientSettings settings;
	// The connection to the server, made by Connect.
	private SaslSessionClient innerConnection;
	// The proxy the connection goes through.
	private Direction proxy;
	// Whether Connect(host, port) opens the link over SSL (ClientSettings.UseSsl).
	internal bool UseSsl;
	// The login mechanisms of the one-argument constructor, made by the static constructor.
	private static readonly Authenticator[] DefaultFilters;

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
