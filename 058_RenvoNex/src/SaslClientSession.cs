internal partial class SaslClientSession : ClientBase
{
	/// <summary>
	/// Completes the connect operation carried in the state object, passing a null string along
	/// with the stored result and the caller's user state.
	/// </summary>
	internal override void OnConnectCompleted(object state)
	{
		ClientBase.ConnectState connectState = (ClientBase.ConnectState)state;
		connectState.Operation.Complete((string)null, connectState.Result, connectState.UserState);
	}

	/// <summary>
	/// Pooled connections are wrapped in a TimedSession with TimeSpan.MaxValue as its time span;
	/// Connect relies on this type when it casts pooled connections to read and write their Tag.
	/// </summary>
	internal override Connection CreateConnection(CacheItem item)
	{
		return new TimedSession(item, System.TimeSpan.MaxValue, false);
	}

	internal override ClientBase.AsyncOperationBase CreateConnectOperation(ClientBase client, string host, int port, AsyncRequest request, System.AsyncCallback callback, object state)
	{
		return new SaslClientSession.ConnectAsyncResult(client, host, port, request, callback, state);
	}

	/// <summary>
	/// The base constructor receives the mechanism array. Authentication treats index 0 as the
	/// mechanism for the two-command login and tries only indexes 1 and up as negotiated
	/// mechanisms.
	/// </summary>
	internal SaslClientSession(PopClientSession options, Pop3Client handler, CommandContext context, AuthMechanism3[] authMechanisms)
		: base(context, authMechanisms)
	{
		Handler = handler;
		Options = options;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ResponseReader Stream()
	{
		return reader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsClosed()
	{
		return loggedIn;
	}

	/// <summary>
	/// Only the first call closes and releases the active connection, because the disposed flag is
	/// checked again under the lock. Every call clears the connected and logged-in state, and any
	/// exception raised while closing is discarded.
	/// </summary>
	internal override void Close()
	{
		try
		{
			if (!disposed)
			{
				lock (this)
				{
					if (!disposed && activeConnection != null)
					{
						activeConnection.Close();
						activeConnection = null;
					}
					disposed = true;
				}
			}
			connected = false;
			loggedIn = false;
		}
		catch
		{
		}
	}

	/// <summary>
	/// Rebuilds the flags from scratch on every call. Each line is split into tokens, and each
	/// token is matched against an exact lower-case or upper-case spelling, so a mixed-case token
	/// such as "Plain" sets nothing. For example, the lines {"SASL PLAIN"} yield Sasl|Plain.
	/// </summary>
	internal void ParseCapabilities(string[] lines)
	{
		flags = 0;
		string[] array = lines;
		int num = 0;
		while (num < array.Length)
		{
			string text = array[num];
			ImapTokenReader tokenReader = new ImapTokenReader(text);
			while (tokenReader.MoveNext())
			{
				string key;
				if ((key = tokenReader.CurrentToken()) == null)
				{
					continue;
				}
				// The keyword table is built lazily on first use. Each pair of spellings maps to
				// adjacent numbers that share one case below.
				if (KeywordTables.KeyTableGc == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
					dictionary.Add("gssapi", 0);
					dictionary.Add("GSSAPI", 1);
					dictionary.Add("plain", 2);
					dictionary.Add("PLAIN", 3);
					dictionary.Add("ntlm", 4);
					dictionary.Add("NTLM", 5);
					dictionary.Add("sasl", 6);
					dictionary.Add("SASL", 7);
					KeywordTables.KeyTableGc = dictionary;
				}
				int num2;
				if (KeywordTables.KeyTableGc.TryGetValue(key, out num2))
				{
					switch (num2)
					{
					case 0:
					case 1:
						flags |= SaslClientSession.SaslFlags.Gssapi;
						break;
					case 2:
					case 3:
						flags |= SaslClientSession.SaslFlags.Plain;
						break;
					case 4:
					case 5:
						flags |= SaslClientSession.SaslFlags.Ntlm;
						break;
					case 6:
					case 7:
						flags |= SaslClientSession.SaslFlags.Sasl;
						break;
					}
				}
			}
			num++;
		}
		// When no known keyword appears, including an empty array, UserPass becomes the only flag.
		// This lets IsSupported accept the plain login mechanism.
		if (flags == 0)
		{
			flags |= SaslClientSession.SaslFlags.UserPass;
		}
	}

	/// <summary>
	/// IsSupported consults only the Login, UserPass and Plain flags. The Gssapi, Ntlm and Sasl
	/// flags that the parser sets have no effect on this result.
	/// </summary>
	internal bool IsSupported(AuthMechanism3 mechanism)
	{
		if (mechanism is LoginAuthentication && (flags & SaslClientSession.SaslFlags.Login) > 0)
		{
			return true;
		}
		if (mechanism is PlainMechanism && (flags & SaslClientSession.SaslFlags.UserPass) > 0)
		{
			return true;
		}
		if (mechanism is SaslPlainMechanism && (flags & SaslClientSession.SaslFlags.Plain) > 0)
		{
			return true;
		}
		return false;
	}

	internal override void Connect(string host, int port)
	{
		Connect(host, port, true);
	}

	/// <summary>
	/// Connects, reads the greeting and capabilities, and logs in when login is true. Calling it
	/// while already connected throws.
	/// </summary>
	internal void Connect(string host, int port, bool login)
	{
		if (connected)
		{
			throw new System.InvalidOperationException("Already connected.");
		}
		ServerEndpoint endpoint = new ServerEndpoint(host, port);
		pool = SharedCache.GetOrCreate(endpoint, "", new ItemConverter(CreateConnection));
		Connection connection = pool.Acquire(this, (NotifyHandler)null, GetTimeout());
		MatchableCredential tag = ((TimedSession)connection).Tag as MatchableCredential;
		// A pooled connection tagged with different credentials is closed and another one is
		// acquired. An untagged connection is accepted as it is.
		while (tag != null && !tag.Equals(credentials))
		{
			connection.Close();
			connection = pool.Acquire(this, (NotifyHandler)null, GetTimeout());
			tag = ((TimedSession)connection).Tag as MatchableCredential;
		}
		lock (this)
		{
			activeConnection = connection;
		}
		((TimedSession)connection).Tag = credentials;
		reader = new ResponseReader(connection.GetStream());
		connection.Activate();
		serverEndpoint = endpoint;
		currentConnection = connection;
		bool flag = true;
		// In StartTls mode a command is sent over the plain stream before the TLS wrap, and the
		// greeting is not read afterwards. In any other mode TLS starts immediately and the
		// greeting is read over the encrypted stream.
		if (useSsl)
		{
			switch (Options.Mailbox())
			{
			case AuthStep.StartTls:
				Pop3Constants.Component14.Execute(this);
				flag = false;
				break;
			default:
				flag = true;
				break;
			}
			System.Net.Security.SslStream instance = new SecureStream(endpoint.GetHost(), connection.GetStream(), checkCertificate, endpoint, Handler, (AsyncRequest)null, Options.SslProtocol);
			connection.SetStream((System.IO.Stream)instance);
			// The reader is recreated because the old one wraps the unencrypted stream.
			reader = new ResponseReader(connection.GetStream());
		}
		if (flag)
		{
			CommandResponse greeting = reader.CreateRequest((string)null).ReadResponse();
			if (!greeting.IsOk())
			{
				throw new Pop3Exception(string.Concat("Greeting error:", greeting.ResponseText()));
			}
		}
		// The capability list is parsed only when it is non-null. On a null list, the flags keep
		// whatever the last parse left.
		capabilities = Pop3Constants.Component02.ReadList(this);
		if (capabilities != null)
		{
			ParseCapabilities(capabilities);
		}
		if (login && !loggedIn)
		{
			Authenticate(endpoint, connection);
		}
		connected = true;
	}

	internal void Reopen()
	{
		Authenticate(serverEndpoint, currentConnection);
	}

	internal void Authenticate(AuthOption option)
	{
		Authenticate(serverEndpoint, currentConnection, option);
	}

	internal void Authenticate(ServerEndpoint endpoint, Connection connection)
	{
		if (loggedIn)
		{
			return;
		}
		if (credentials == null)
		{
			return;
		}
		// Starting at 1 skips the two-command mechanism at index 0, which is kept for the fallback
		// below. The loop stops at the first mechanism that succeeds.
		for (int i = 1; i < mechanisms.Length; i++)
		{
			if (mechanisms[i] is PlainMechanism)
			{
				continue;
			}
			if (!IsSupported(mechanisms[i]))
			{
				continue;
			}
			if (TryMechanism(endpoint, mechanisms[i]))
			{
				loggedIn = true;
				return;
			}
		}
		if (loggedIn)
		{
			return;
		}
		if (TryUserLogin(endpoint))
		{
			loggedIn = true;
		}
	}

	/// <summary>
	/// Auto runs the full search. UserPass goes straight to the two-command login. Any other option
	/// first tries its own mechanism and then falls back to the two-command login.
	/// </summary>
	internal void Authenticate(ServerEndpoint endpoint, Connection connection, AuthOption option)
	{
		if (loggedIn)
		{
			return;
		}
		AuthMechanism3 mechanism = option.Mechanism();
		if (credentials == null)
		{
			return;
		}
		if (option == AuthOption.Auto())
		{
			Authenticate(endpoint, connection);
			return;
		}
		if (option != AuthOption.UserPass() && TryMechanism(endpoint, mechanism))
		{
			loggedIn = true;
			return;
		}
		if (!loggedIn && TryUserLogin(endpoint))
		{
			loggedIn = true;
		}
	}

	/// <summary>
	/// A server rejection here throws a Pop3Exception rather than returning false, unlike
	/// TryMechanism. A missing credential or a null initial response returns false.
	/// </summary>
	private bool TryUserLogin(ServerEndpoint endpoint)
	{
		System.Net.NetworkCredential networkCredential = credentials.GetCredential(endpoint.GetHost(), endpoint.GetPort(), mechanisms[0].Name());
		string text = string.Empty;
		if (networkCredential == null)
		{
			return false;
		}
		EncodedCredential response = GetInitialResponse(mechanisms[0], networkCredential, (AsyncRequest)null);
		if (response == null)
		{
			return false;
		}
		if (response.Value() != null)
		{
			text = response.Value();
		}
		CommandResponse result = Pop3Constants.Component03.Send(this, text);
		if (!result.IsOk())
		{
			throw new Pop3Exception(string.Concat("User command error:", result.ResponseText()));
		}
		// The second command's text comes from evaluating the mechanism against the server's reply
		// to the first command. When that evaluation yields null, the first command's text is sent
		// again.
		response = mechanisms[0].Evaluate(result.ResponseText(), (System.Net.NetworkCredential)null, this);
		if (response.Value() != null)
		{
			text = response.Value();
		}
		result = Pop3Constants.Component04.Send(this, text);
		if (!result.IsOk())
		{
			throw new Pop3Exception(string.Concat("Login error", result.ResponseText()));
		}
		return true;
	}

	/// <summary>
	/// The mechanism name is sent first, and either Success or Continue allows the exchange to go
	/// on. Then the initial response is sent. A base64 response finishes the exchange, while a
	/// non-base64 one needs one more evaluated reply. Any exception turns into a false result.
	/// </summary>
	private bool TryMechanism(ServerEndpoint endpoint, AuthMechanism3 mechanism)
	{
		System.Net.NetworkCredential networkCredential = credentials.GetCredential(endpoint.GetHost(), endpoint.GetPort(), mechanism.Name());
		if (networkCredential != null)
		{
			try
			{
				EncodedCredential response = GetInitialResponse(mechanism, networkCredential, (AsyncRequest)null);
				if (response == null || response.Value() == null)
				{
					return false;
				}
				CommandResponse result = AuthHelper.Authenticate(this, mechanism.Name());
				if (result.Status() != TripleState.Success && result.Status() != TripleState.Continue)
				{
					return false;
				}
				result = Pop3Constants.Component01.AuthenticateSession(this, response.Value());
				// If the server answers the initial response with anything other than Continue,
				// the exchange ends here, and only Success counts as a login.
				if (result.Status() != TripleState.Continue)
				{
					return result.Status() == TripleState.Success;
				}
				if (!response.IsBase64())
				{
					response = mechanism.Evaluate(result.ResponseText(), (System.Net.NetworkCredential)null, this);
					result = Pop3Constants.Component01.AuthenticateSession(this, response.Value());
					if (!result.IsOk())
					{
						return false;
					}
				}
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// An initial response is the mechanism evaluated with no challenge. The request argument is
	/// not passed on.
	/// </summary>
	private EncodedCredential GetInitialResponse(AuthMechanism3 mechanism, System.Net.NetworkCredential credential, AsyncRequest request)
	{
		return mechanism.Evaluate((string)null, credential, this);
	}

	internal class ConnectAsyncResult : ClientBase.AsyncOperationBase
	{
		internal ConnectAsyncResult(ClientBase client, string host, int port, AsyncRequest request, System.AsyncCallback callback, object state)
			: base(client, host, port, request, callback, state)
		{
		}

		/// <summary>
		/// Completion of a connect operation performs no extra work in this subclass.
		/// </summary>
		internal override void OnCompleted(bool completedSynchronously)
		{
		}
	}
}
