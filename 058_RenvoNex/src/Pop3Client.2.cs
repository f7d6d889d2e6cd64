/*
 * Runs a POP3 session over a pooled connection: it connects, optionally switches to TLS, reads the
 * greeting, reads capability lines and logs in. Connect takes a connection from the entry cache,
 * drops any whose stored credentials don't match Server, then records the address and connection
 * that the later Login calls reuse. Capability lines become supportedAuth flags, which decide
 * which endpoints Login may try before it falls back to USER/PASS through Endpoints[0]. The
 * authenticated and IsWriting flags are shared by Connect, the Login overloads and Quit, so a new
 * Connect works only after Quit has reset them.
 */
#region Using Directives
using System;
using System.Net;
using System.Net.Security;
using RenvoNex.Implementation.Pop3;
#endregion

#region Class Pop3Client
internal partial class Pop3Client : NetworkRequest
{
    #region Constructors
    /// <summary>
    /// The session supplies the security mode and the certificate validation callback, and info is
    /// later handed to the secure stream wrapper, so both must be set before Connect runs.
    /// </summary>
    internal Pop3Client(Pop3ClientSession session, ServerInfo info, Channel channel, AuthMechanism[] mechanisms) :
        base(channel, mechanisms)
    {
        serverInfo = info;
        options = session;
    }

    #endregion
    #region Internal Methods

    internal override void BeginAuthentication(object state)
    {
        // state must be a ConnectState; any other object makes the cast throw
        // InvalidCastException. The null first argument starts the exchange with no server
        // challenge.
        ConnectState connectState = (ConnectState)state;
        connectState.Endpoint.Authenticate(null, connectState.Credential, connectState.Owner);
    }

    internal override ConnectionHandle CreateConnection(CachedEntry entry)
    {
        // Connect casts every connection it gets from the cache to TimedTransport, so this factory
        // must keep returning that type.
        return new TimedTransport(entry, TimeSpan.MaxValue, false);
    }

    internal override SendResult CreateSendResult(NetworkRequest request, string command, int expectedCode, AuthContext context, AsyncCallback callback, Object state)
    {
        return new Pop3AsyncResult(request, command, expectedCode, context, callback, state);
    }

    #endregion
    #region Properties

    internal Pop3Reader Reader
    {
        get { return reader; }
    }

    internal bool IsAuthenticated
    {
        get { return authenticated; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The check is repeated inside the lock so only one caller closes the connection. The flags
    /// are reset even when the client was already closed, and every exception is swallowed, so Quit
    /// can be called more than once.
    /// </summary>
    internal override void Quit()
    {
        try
        {
            if (!IsClosed)
            {
                lock (this)
                {
                    if (!IsClosed)
                    {
                        if (Connection != null)
                        {
                            Connection.Close();
                            Connection = null;
                        }
                        IsClosed = true;
                    }
                }
            }
            IsWriting = false;
            authenticated = false;
        }
        catch
        {
        }
    }

    /// <summary>
    /// The flags are rebuilt from nothing on each call. Only all-lowercase or all-uppercase tokens
    /// match, so "Plain" is ignored. If nothing matches, ClearText is assumed: lines "TOP" and
    /// "UIDL" give ClearText alone.
    /// </summary>
    internal void SetSupportedAuthenticationMethods(string[] lines)
    {
        supportedAuth = SupportedAuth.None;
        foreach (string line in lines)
        {
            ListTokenizer tokenizer = new ListTokenizer(line);
            while (tokenizer.MoveNext())
            {
                switch (tokenizer.ReadToken())
                {
                    case "gssapi":
                    case "GSSAPI":
                        supportedAuth |= SupportedAuth.GGSAPI;
                        break;
                    case "plain":
                    case "PLAIN":
                        supportedAuth |= SupportedAuth.Plain;
                        break;
                    case "ntlm":
                    case "NTLM":
                        supportedAuth |= SupportedAuth.NTLM;
                        break;
                    case "sasl":
                    case "SASL":
                        supportedAuth |= SupportedAuth.SASL;
                        break;
                }
            }
        }
        if (supportedAuth == SupportedAuth.None)
        {
            supportedAuth |= SupportedAuth.ClearText;
        }
    }

    internal bool IsSupportedInterface(AuthMechanism mechanism)
    {
        // ClearText is set only when no recognized mechanism was advertised, so
        // LoginAuthenticator2 is accepted only in that case. Any mechanism type not tested here
        // returns false.
        if (mechanism is LoginAuthenticator2 && (supportedAuth & SupportedAuth.ClearText) > SupportedAuth.None)
        {
            return true;
        }
        if (mechanism is AuthFeature && (supportedAuth & SupportedAuth.NTLM) > SupportedAuth.None)
        {
            return true;
        }
        if (mechanism is PlainAuthenticator && (supportedAuth & SupportedAuth.Plain) > SupportedAuth.None)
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
    /// IsWriting is set to true only on the last line, so a Connect that throws partway leaves it
    /// false and can be retried.
    /// </summary>
    internal void Connect(string host, int port, bool isDelayWrite)
    {
        if (IsWriting)
        {
            throw new InvalidOperationException("Already connected.");
        }
        ConnectionInfo connectionInfo = new ConnectionInfo(host, port);
        PendingConnection = EntryCache.GetOrAddEntry(connectionInfo, "", new ConnectCallback(CreateConnection));
        ConnectionHandle connection = PendingConnection.GetConnection(this, null, Timeout);
        CredentialEntry entry = ((TimedTransport)connection).Credentials as CredentialEntry;
        // Pooled connections stamped with a different credential are closed and replaced. A
        // connection with no CredentialEntry is accepted and then stamped with Server.
        while (entry != null && !entry.MatchesCredential(Server))
        {
            connection.Close();
            connection = PendingConnection.GetConnection(this, null, Timeout);
            entry = ((TimedTransport)connection).Credentials as CredentialEntry;
        }
        // Taken under the same lock that Quit uses to close and clear Connection.
        lock (this)
        {
            Connection = connection;
        }
        ((TimedTransport)connection).Credentials = Server;
        reader = new Pop3Reader(connection.GetStream());
        connection.Activate();
        serverAddress = connectionInfo;
        pendingConnection = connection;

        bool readWelcome = true;
        // In Explicit mode STLS is sent on the plain stream and the greeting read below is
        // skipped. In other modes the stream is wrapped at once and the greeting is read over TLS.
        // The reader is rebuilt because the old one wraps the plain stream.
        if (AuthPending)
        {
            if (options.SecurityMode == Pop3SecurityMode.Explicit)
            {
                Pop3Protocol.StartTls.Start(this);
                readWelcome = false;
            }
            SslStream secureStream = new SecureStreamWrapper(connectionInfo.GetHost(), connection.GetStream(), CertificateStore, connectionInfo, serverInfo, null, options.certificateValidationCallback);
            connection.SetStream(secureStream);
            reader = new Pop3Reader(connection.GetStream());
        }
        if (readWelcome)
        {
            Pop3Response pop3Response = reader.StartCommand(null).ReadResponse();
            if (!pop3Response.IsSuccess())
            {
                throw new Pop3Exception("Connection error:" + pop3Response.ResponseText());
            }
        }

        // When GetLines returns null, supportedAuth keeps its previous value.
        proxyInfo = Pop3Protocol.Capabilities.GetLines(this);
        if (proxyInfo != null)
        {
            SetSupportedAuthenticationMethods(proxyInfo);
        }
        // The one-argument Connect passes true. Passing false defers login to ResumeLogin or
        // Login(AuthOptions), which depend on serverAddress and pendingConnection being stored
        // above.
        if (isDelayWrite && !authenticated)
        {
            Login(connectionInfo, connection);
        }
        IsWriting = true;
    }

    internal void ResumeLogin()
    {
        Login(serverAddress, pendingConnection);
    }

    internal void Login(AuthOptions authOptions)
    {
        Login(serverAddress, pendingConnection, authOptions);
    }

    internal void Login(ConnectionInfo connectionInfo, ConnectionHandle connection)
    {
        // Does nothing if already logged in or if there is no Server to supply credentials.
        if (authenticated)
        {
            return;
        }
        if (Server == null)
        {
            return;
        }
        // Index 0 is kept for the USER/PASS fallback below. AuthFeature is skipped here even
        // though IsSupportedInterface would accept it when NTLM is advertised.
        for (int i = 1; i < Endpoints.Length; i++)
        {
            if (Endpoints[i] is AuthFeature)
            {
                continue;
            }
            if (IsSupportedInterface(Endpoints[i]) && Authenticate(connectionInfo, Endpoints[i]))
            {
                authenticated = true;
                return;
            }
        }
        if (!authenticated && AuthenticateWithUser(connectionInfo))
        {
            authenticated = true;
        }
    }

    internal void Login(ConnectionInfo connectionInfo, ConnectionHandle connection, AuthOptions authOptions)
    {
        if (authenticated)
        {
            return;
        }
        // The mechanism is fetched before the Server check, so it is requested even when the
        // method then returns.
        AuthMechanism mechanism = authOptions.GetMechanism();
        if (Server == null)
        {
            return;
        }
        if (authOptions == AuthOptions.Auto())
        {
            Login(connectionInfo, connection);
            return;
        }
        // UserPass skips the mechanism and goes straight to USER/PASS. Any other option tries its
        // mechanism once and falls back to USER/PASS if that fails.
        if (authOptions != AuthOptions.UserPass() && Authenticate(connectionInfo, mechanism))
        {
            authenticated = true;
            return;
        }
        if (!authenticated && AuthenticateWithUser(connectionInfo))
        {
            authenticated = true;
        }
    }

    private bool AuthenticateWithUser(ConnectionInfo connectionInfo)
    {
        // Returns false when there is no credential or the mechanism yields none. A server
        // rejection throws Pop3Exception instead, so Login does not treat it as a normal failure.
        NetworkCredential networkCredential = Server.GetCredential(connectionInfo.GetHost(), connectionInfo.GetPort(), Endpoints[0].GetAuthenticationType());
        string argument = string.Empty;
        if (networkCredential == null)
        {
            return false;
        }
        SaslCredential credential = Walkaround(Endpoints[0], networkCredential, null);
        if (credential == null)
        {
            return false;
        }
        // The first Authenticate result supplies the USER argument. The second is built from the
        // USER response text and supplies the PASS argument. When Data is null, the earlier
        // argument is sent again.
        if (credential.Data != null)
        {
            argument = credential.Data;
        }
        Pop3Response pop3Response = Pop3Protocol.User.Execute(this, argument);
        if (!pop3Response.IsSuccess())
        {
            throw new Pop3Exception("User command error:" + pop3Response.ResponseText());
        }
        credential = Endpoints[0].Authenticate(pop3Response.ResponseText(), null, this);
        if (credential.Data != null)
        {
            argument = credential.Data;
        }
        pop3Response = Pop3Protocol.Pass.Execute(this, argument);
        if (!pop3Response.IsSuccess())
        {
            throw new Pop3Exception("Login error" + pop3Response.ResponseText());
        }
        return true;
    }

    private bool Authenticate(ConnectionInfo connectionInfo, AuthMechanism mechanism)
    {
        // Returns false rather than throwing on every failure, including exceptions, so Login can
        // go on to the next mechanism or to USER/PASS.
        NetworkCredential networkCredential = Server.GetCredential(connectionInfo.GetHost(), connectionInfo.GetPort(), mechanism.GetAuthenticationType());
        if (networkCredential == null)
        {
            return false;
        }
        try
        {
            SaslCredential credential = Walkaround(mechanism, networkCredential, null);
            if (credential == null || credential.Data == null)
            {
                return false;
            }
            Pop3Response pop3Response = SaslHelper.SendAuthCommand(this, mechanism.GetAuthenticationType());
            // Both a continuation and OK are accepted after AUTH, but the initial data must be
            // answered with OK.
            if (pop3Response.GetStatusCode() != Pop3StatusCode.Continue && pop3Response.GetStatusCode() != Pop3StatusCode.Ok)
            {
                return false;
            }
            pop3Response = Pop3Protocol.AuthContinue.SendData(this, credential.Data);
            if (pop3Response.GetStatusCode() != Pop3StatusCode.Ok)
            {
                return false;
            }
            // Data that is not Base64 needs a second round, built from the server's reply text.
            if (!credential.IsBase64)
            {
                credential = mechanism.Authenticate(pop3Response.ResponseText(), null, this);
                pop3Response = Pop3Protocol.AuthContinue.SendData(this, credential.Data);
                if (!pop3Response.IsSuccess())
                {
                    return false;
                }
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private SaslCredential Walkaround(AuthMechanism mechanism, NetworkCredential networkCredential, AuthContext context)
    {
        // The context argument is not used. The null challenge asks the mechanism for its opening
        // response.
        return mechanism.Authenticate(null, networkCredential, this);
    }

    #endregion

    #region Class Pop3AsyncResult
    internal class Pop3AsyncResult : SendResult
    {
        internal Pop3AsyncResult(NetworkRequest request, string command, int expectedCode, AuthContext context, AsyncCallback callback, Object state) :
            base(request, command, expectedCode, context, callback, state)
        {
        }

        /// <summary>
        /// Does nothing, so completing a POP3 send needs no extra work beyond the base class.
        /// </summary>
        internal override void OnCompleted(bool completedSynchronously)
        {
        }
    }
    #endregion
}
#endregion
