/*
 * Opens a mail-protocol session over a pooled network connection, either synchronously or as a
 * chain of asynchronous steps, and reads the server greeting. It then sends the extended greeting
 * and parses the advertised capabilities, falling back to the older handshake when the server
 * rejects it. It can upgrade to a secure stream and re-read capabilities, and tries each
 * configured auth mechanism the server supports. MailSession holds the per-session state (current
 * connection, reply reader, capability flags). ConnectAsyncState drives the same sequence through
 * static callbacks, and each step either continues inline when its call completes synchronously or
 * returns and lets the callback resume.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// A session keeps one live connection in gyy; its reader, capability flags and extension list are
/// rebuilt whenever the stream under that connection is replaced.
/// </summary>
internal class MailSession : ClientBase
{
    internal ConnectionSettings Settings;

    /// <summary>
    /// Supplies the client domain sent in both greetings and is handed to SecureStream when the
    /// stream is upgraded.
    /// </summary>
    internal SmtpMailClient Options;

    /// <summary>
    /// Bound to the stream that was current when it was created, so it is recreated after every
    /// stream swap; a stale reader would keep reading the old stream.
    /// </summary>
    private ReplyReader reader;

    /// <summary>
    /// Bit flags rebuilt by ParseExtensions; set to Login alone when the server only accepts the
    /// older handshake.
    /// </summary>
    private AuthMechanisms authMechanisms;

    /// <summary>
    /// Set by ParseExtensions but never cleared there, so once seen it stays true for the rest of
    /// the session.
    /// </summary>
    private bool startTlsSupported;

    private string[] extensions;

    /// <summary>
    /// Factory handed to SharedCache.GetOrCreate, so the cache can build a NetworkConnection for an
    /// item when no pooled one is available.
    /// </summary>
    internal override Connection __n5feceb66ffc86f38d952786c(CacheItem item)
    {
        return new NetworkConnection(item, TimeSpan.MaxValue, false);
    }

    /// <summary>
    /// Creates the state object that runs the asynchronous connect sequence for this session.
    /// </summary>
    internal override ClientBase.AsyncOperationBase __n5feceb66ffc86f38d952786c(ClientBase client, string host, int port, AsyncRequest request, AsyncCallback callback, object state)
    {
        return new ConnectAsyncState((MailSession)client, host, port, request, callback, state);
    }

    internal MailSession(ConnectionSettings settings, SmtpMailClient options, CommandContext context, AuthMechanism3[] mechanisms)
        : base(context, mechanisms)
    {
        Options = options;
        Settings = settings;
    }

    /// <summary>
    /// Reports jyw of the current connection, and false when there is no connection.
    /// </summary>
    internal bool IsSecure()
    {
        if (gyy != null)
        {
            return ((NetworkConnection)gyy).jyw;
        }
        return false;
    }

    /// <summary>
    /// Returns whatever reader is current, which changes after a secure upgrade, so callers should
    /// not keep it across steps.
    /// </summary>
    internal ReplyReader Reader()
    {
        return reader;
    }

    /// <summary>
    /// Tears down the connection at most once: gyu is checked again inside the lock so two
    /// concurrent callers cannot both close and null gyy. gyt is cleared in every case, and any
    /// exception during teardown is swallowed.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        try
        {
            if (!gyu)
            {
                lock (this)
                {
                    if (!gyu && gyy != null)
                    {
                        gyy.jyp();
                        gyy = null;
                    }
                    gyu = true;
                }
            }
            gyt = false;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Resets the mechanism flags first, so a second call after a secure upgrade reflects only the
    /// latest capability list. Matching is a case-insensitive prefix test on each line; for
    /// example, the line "AUTH LOGIN XOAUTH2" splits into three words and sets Login and XOAuth2,
    /// with "AUTH" itself matching no mechanism.
    /// </summary>
    internal void ParseExtensions(string[] lines)
    {
        authMechanisms = AuthMechanisms.None;
        foreach (string line in lines)
        {
            if (string.Compare(line, 0, "auth ", 0, 5, true) == 0)
            {
                foreach (string word in line.Split(' '))
                {
                    if (string.Compare(word, "login", true) == 0)
                    {
                        authMechanisms |= AuthMechanisms.Login;
                    }
                    else if (string.Compare(word, "ntlm", true) == 0)
                    {
                        authMechanisms |= AuthMechanisms.Ntlm;
                    }
                    else if (string.Compare(word, "gssapi", true) == 0)
                    {
                        authMechanisms |= AuthMechanisms.Gssapi;
                    }
                    else if (string.Compare(word, "wdigest", true) == 0)
                    {
                        authMechanisms |= AuthMechanisms.WDigest;
                    }
                    else if (string.Compare(word, "XOAUTH2", true) == 0)
                    {
                        authMechanisms |= AuthMechanisms.XOAuth2;
                    }
                }
            }
            else if (string.Compare(line, 0, "dsn ", 0, 3, true) == 0)
            {
                ((NetworkConnection)gyy).jyw = true;
            }
            else if (string.Compare(line, 0, "STARTTLS", 0, 8, true) == 0)
            {
                startTlsSupported = true;
            }
        }
    }

    /// <summary>
    /// Only two mechanism types map to flags; any other type is reported unsupported, whatever the
    /// server advertised.
    /// </summary>
    internal bool IsMechanismSupported(AuthMechanism3 mechanism)
    {
        if (mechanism is LoginAuthMechanism)
        {
            return (authMechanisms & AuthMechanisms.Login) > 0;
        }
        if (mechanism is DefaultSmtpSession)
        {
            return (authMechanisms & AuthMechanisms.XOAuth2) > 0;
        }
        return false;
    }

    /// <summary>
    /// Synchronous connect: acquire a pooled connection, read the greeting, exchange capabilities,
    /// optionally upgrade to a secure stream, then authenticate. Throws if gyt is already set.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(string host, int port)
    {
        if (gyt)
        {
            throw new InvalidOperationException("Already connected.");
        }
        ServerEndpoint endpoint = new ServerEndpoint(host, port);
        gyx = SharedCache.GetOrCreate(endpoint, "", new ItemConverter(__n5feceb66ffc86f38d952786c));
        // A pooled connection may still carry a credential from earlier use; one whose credential
        // is not equal to gza is closed and another is requested until a match or an unmarked
        // connection is found.
        NetworkConnection connection = (NetworkConnection)gyx.asp(this, null, gzi());
        MatchableCredential credential = connection.jyu as MatchableCredential;
        while (credential != null && !credential.Equals(gza))
        {
            connection.jyp();
            connection = (NetworkConnection)gyx.asp(this, null, gzi());
            credential = connection.jyu as MatchableCredential;
        }
        lock (this)
        {
            gyy = connection;
        }
        // Tags the connection with this session's credential so a later reuse can be matched
        // against it.
        connection.jyu = gza;
        reader = new ReplyReader(connection.jyq());
        connection.jyo();
        // When jyt is set, the greeting, capability exchange and authentication are all skipped
        // and the session is marked connected at once.
        if (connection.jyt)
        {
            gyt = true;
            return;
        }
        SmtpResponse[] replies = reader.CreateSession().ygf();
        // Success needs the last reply of the greeting to be ServiceReady. With no replies a
        // generic error is thrown; otherwise the exception carries the last reply's code and every
        // reply line joined.
        if (replies == null || replies.Length == 0 || replies[replies.Length - 1].ygk() != ReplyCode.ServiceReady)
        {
            StringBuilder text = new StringBuilder();
            if (replies != null)
            {
                foreach (SmtpResponse reply in replies)
                {
                    text.AppendLine(reply.ToString());
                }
            }
            if (replies == null || replies.Length <= 0)
            {
                throw new ProtocolException("Connection failed");
            }
            throw new ProtocolException(replies[replies.Length - 1].ygk(), text.ToString(), true);
        }
        try
        {
            extensions = SmtpCommands.CommandClient.che(this, Options.GetClientDomain());
            ParseExtensions(extensions);
        }
        catch (ProtocolException protocolError)
        {
            if (protocolError.hav() != ReplyCode.SyntaxError && protocolError.hav() != ReplyCode.CommandNotImplemented)
            {
                throw;
            }
            SmtpCommands.LogWriter.som(this, Options.GetClientDomain());
            authMechanisms = AuthMechanisms.Login;
        }
        if (gzc)
        {
            // The upgrade fails early unless the server advertised STARTTLS or the stream is
            // already an SslStream.
            if (!startTlsSupported && !(connection.jyq() is SslStream))
            {
                throw new ProtocolException("The secure connections can not be supported for this server.");
            }
            SmtpCommands.CertificateValidator.jyy(this);
            SecureStream stream = new SecureStream(endpoint.vdf(), connection.jyq(), gzd, endpoint, Options, null, null);
            // After the stream is swapped the reader is recreated and capabilities are fetched
            // again, because the list advertised before the upgrade may differ from the one after
            // it.
            connection.jyi(stream);
            reader = new ReplyReader(connection.jyq());
            extensions = SmtpCommands.CommandClient.che(this, Options.GetClientDomain());
            ParseExtensions(extensions);
        }
        // With no credential there is nothing to authenticate, so the session is connected as is.
        if (gza == null)
        {
            gyt = true;
            return;
        }
        // Mechanisms are tried in configured order; one is skipped when the server lacks it, the
        // credential source returns null for it, or it yields no initial data.
        for (int i = 0; i < gyz.Length; i++)
        {
            if (!IsMechanismSupported(gyz[i]))
            {
                continue;
            }
            NetworkCredential networkCredential = gza.__n5feceb66ffc86f38d952786c(host, port, gyz[i].__n5feceb66ffc86f38d952786c());
            if (networkCredential == null)
            {
                continue;
            }
            EncodedCredential data = CreateAuthData(gyz[i], networkCredential, null);
            if (data == null || data.Value() == null)
            {
                continue;
            }
            SmtpResponse response = SmtpCommands.Transport.fso(this, gyz[i].__n5feceb66ffc86f38d952786c(), data.Value());
            // Each server challenge is answered with fresh data from the mechanism; the loop ends
            // on success, or on any reply that is neither success nor challenge, which moves on to
            // the next mechanism.
            while (response.ygk() == ReplyCode.ServerChallenge)
            {
                data = gyz[i].__n5feceb66ffc86f38d952786c(response.ygj(), null, this);
                if (data == null)
                {
                    throw new ProtocolException("Failed due to lack of credentials.");
                }
                response = SmtpCommands.Transport.fso(this, data.Value());
                if (response.ygk() == ReplyCode.AuthenticationSuccessful)
                {
                    gyz[i].__n5feceb66ffc86f38d952786c(this);
                    gyt = true;
                    return;
                }
            }
        }
        // Reached when no mechanism reported success after a challenge; the session is still
        // marked connected.
        gyt = true;
    }

    /// <summary>
    /// Asks the mechanism for its initial response, giving it the credential and this session.
    /// </summary>
    private EncodedCredential CreateAuthData(AuthMechanism3 mechanism, NetworkCredential credential, AsyncRequest request)
    {
        return mechanism.__n5feceb66ffc86f38d952786c(null, credential, this);
    }

    internal override void __n5feceb66ffc86f38d952786c(object sender, EventArgs e)
    {
        gyv = false;
        SmtpCommands.ResponseSender.ubf(this);
    }

    internal override IAsyncResult __n5feceb66ffc86f38d952786c(AsyncCallback callback, object state)
    {
        DecodeSentBuffer();
        return base.__n5feceb66ffc86f38d952786c(callback, state);
    }

    internal override void FinishReceive()
    {
        DecodeSentBuffer();
        base.FinishReceive();
    }

    private void DecodeSentBuffer()
    {
        byte[] buffer = gys.xju();
        Encoding.ASCII.GetString(buffer, 0, gys.xjt());
    }

    /// <summary>
    /// Runs the connect sequence as chained steps: pooled connection, greeting, extended or older
    /// handshake, optional secure upgrade, then authentication. The callbacks are static and
    /// shared, and each finds its own state through AsyncState. Every step starts a call; when it
    /// completes synchronously the caller continues inline and the callback returns at once,
    /// otherwise the caller returns and the callback picks up. Each path ends in exactly one aqi
    /// (success) or aqh (failure).
    /// </summary>
    private class ConnectAsyncState : ClientBase.AsyncOperationBase
    {
        private static readonly NotifyHandler connectionReadyHandler = new NotifyHandler(OnConnectionReady);

        private static AsyncCallback greetingCallback = new AsyncCallback(OnGreetingRead);

        private static AsyncCallback ehloCallback = new AsyncCallback(OnEhloCompleted);

        private static AsyncCallback heloCallback = new AsyncCallback(OnHeloCompleted);

        private static AsyncCallback authCallback = new AsyncCallback(OnAuthCommandCompleted);

        private static AsyncCallback authContinueCallback = new AsyncCallback(OnAuthContinueCompleted);

        internal MailSession Session;

        internal ConnectAsyncState(MailSession session, string host, int port, AsyncRequest request, AsyncCallback callback, object state)
            : base(session, host, port, request, callback, state)
        {
            Session = session;
        }

        /// <summary>
        /// Resumes once the pool supplies a connection; an Exception result ends the operation
        /// through aqh.
        /// </summary>
        private static void OnConnectionReady(object sender, object result)
        {
            ConnectAsyncState state = (ConnectAsyncState)sender;
            if (result is Exception)
            {
                state.aqh((Exception)result);
                return;
            }
            NetworkConnection connection = (NetworkConnection)result;
            try
            {
                MatchableCredential credential = connection.jyu as MatchableCredential;
                while (credential != null && !credential.Equals(state.Session.gza))
                {
                    connection.jyp();
                    // A null return means the pool will call this handler again later, so this
                    // invocation simply stops.
                    connection = (NetworkConnection)state.Session.gyx.asp(state, connectionReadyHandler, state.Session.gzi());
                    if (connection == null)
                    {
                        return;
                    }
                    credential = connection.jyu as MatchableCredential;
                }
                connection.jyi(state.Session);
                connection.jyu = state.Session.gza;
                // If the session was closed while waiting, the connection is released and the
                // operation completes through aqh with null instead of publishing the connection.
                lock (state.Session)
                {
                    if (state.Session.gyu)
                    {
                        connection.jyp();
                        connection = null;
                        state.aqh(null);
                        return;
                    }
                    state.Session.gyy = connection;
                }
                state.ReadGreeting();
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// Rethrows any exception recorded as the operation's result; otherwise returns normally.
        /// </summary>
        internal static void EndConnect(IAsyncResult asyncResult)
        {
            object result = ((ClientBase.AsyncOperationBase)asyncResult).aqj();
            if (result is Exception)
            {
                throw (Exception)result;
            }
        }

        internal override void ConnectInternal(bool synchronous)
        {
            if (Session.gyt)
            {
                throw new InvalidOperationException("Already connected.");
            }
            // A synchronous connect passes no handler, so the pool must hand back a connection
            // directly; otherwise a null return means the handler will continue later.
            NetworkConnection connection = (NetworkConnection)Session.gyx.asp(this, synchronous ? null : connectionReadyHandler, Session.gzi());
            if (connection == null)
            {
                return;
            }
            try
            {
                // Mismatched connections are closed and given back to the pool before another is
                // requested, so one carrying a different credential is not reused.
                while (connection.jyu != null && !ReferenceEquals(connection.jyu, Session.gza))
                {
                    connection.Close();
                    Session.gyx.asp(connection, connection.jyk(), Session.gzi());
                    connection = (NetworkConnection)Session.gyx.asp(this, synchronous ? null : connectionReadyHandler, Session.gzi());
                    if (connection == null)
                    {
                        return;
                    }
                }
                connection.jyu = Session.gza;
                connection.jyi(Session);
                lock (Session)
                {
                    Session.gyy = connection;
                }
                ReadGreeting();
            }
            catch (Exception ex)
            {
                aqh(ex);
            }
        }

        /// <summary>
        /// Every exception escaping here, including a greeting that is not ServiceReady, is caught
        /// by the caller and reported through aqh.
        /// </summary>
        private void ReadGreeting()
        {
            // The reader must wrap the current stream before the greeting is read.
            Session.reader = new ReplyReader(Session.gyy.jyq());
            Session.gyy.jyo();
            if (((NetworkConnection)Session.gyy).jyt)
            {
                Session.gyt = true;
                aqi();
                return;
            }
            ReplyReader2 replyReader = Session.Reader().CreateSession();
            IAsyncResult asyncResult = replyReader.__n6b86b273ff34fce19d6b804e(greetingCallback, this);
            // When the read is pending, OnGreetingRead continues from here; when it finished
            // inline, this method continues and the callback returns early.
            if (!asyncResult.CompletedSynchronously)
            {
                return;
            }
            SmtpResponse response = replyReader.ygf(asyncResult);
            if (response.ygk() != ReplyCode.ServiceReady)
            {
                throw new ProtocolException(response.ygk(), response.ygj(), true);
            }
            // Only "syntax error" and "not implemented" from the extended greeting fall back to the
            // older handshake. Any other failure is rethrown.
            try
            {
                SendEhlo();
            }
            catch (ProtocolException protocolError)
            {
                if (protocolError.hav() != ReplyCode.SyntaxError && protocolError.hav() != ReplyCode.CommandNotImplemented)
                {
                    throw;
                }
                SendHelo();
            }
        }

        /// <summary>
        /// Asynchronous counterpart of the rest of ReadGreeting; an error from the extended
        /// greeting other than SyntaxError or CommandNotImplemented escapes to the outer catch and
        /// ends the operation.
        /// </summary>
        private static void OnGreetingRead(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                try
                {
                    SmtpResponse response = state.Session.Reader().Session.ygf(asyncResult);
                    if (response.ygk() != ReplyCode.ServiceReady)
                    {
                        state.aqh(new ProtocolException(response.ygk(), response.ygj(), true));
                        return;
                    }
                    state.SendEhlo();
                }
                catch (ProtocolException protocolError)
                {
                    if (protocolError.hav() != ReplyCode.SyntaxError && protocolError.hav() != ReplyCode.CommandNotImplemented)
                    {
                        throw;
                    }
                    state.SendHelo();
                }
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// Returns false while the reply is pending, leaving OnEhloCompleted to continue.
        /// Otherwise: an already secure stream or gzh() returning false goes straight to
        /// authentication; if gzh() is true, the server must advertise STARTTLS or the connect
        /// fails.
        /// </summary>
        private bool SendEhlo()
        {
            IAsyncResult asyncResult = SmtpCommands.CommandClient.chd(Session, Session.Options.GetClientDomain(), ehloCallback, this);
            if (!asyncResult.CompletedSynchronously)
            {
                return false;
            }
            Session.extensions = SmtpCommands.CommandClient.chd(asyncResult);
            Session.ParseExtensions(Session.extensions);
            if (Session.gyy.jyq() is SecureStream)
            {
                Authenticate();
                return true;
            }
            if (!Session.gzh())
            {
                Authenticate();
                return true;
            }
            if (!Session.startTlsSupported && !(Session.gyy.jyq() is SecureStream))
            {
                throw new ProtocolException("The secure connections can not be supported for this server.");
            }
            StartTls();
            return true;
        }

        private static void OnEhloCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                try
                {
                    state.Session.extensions = SmtpCommands.CommandClient.chd(asyncResult);
                    state.Session.ParseExtensions(state.Session.extensions);
                    if (state.Session.gyy.jyq() is SecureStream)
                    {
                        state.Authenticate();
                        return;
                    }
                }
                catch (ProtocolException protocolError)
                {
                    if (protocolError.hav() != ReplyCode.SyntaxError && protocolError.hav() != ReplyCode.CommandNotImplemented)
                    {
                        throw;
                    }
                    if (!state.SendHelo())
                    {
                        return;
                    }
                }
                // Same choice as in SendEhlo: authenticate directly, upgrade when the server
                // advertised STARTTLS or the stream is already secure, or fail.
                if (!state.Session.gzh())
                {
                    state.Authenticate();
                }
                else if (state.Session.startTlsSupported || state.Session.gyy.jyq() is SecureStream)
                {
                    state.StartTls();
                }
                else
                {
                    throw new ProtocolException("The secure connections can not be supported for this server.");
                }
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// The older handshake gives no capability list, so Login is assumed before authenticating.
        /// </summary>
        private bool SendHelo()
        {
            IAsyncResult asyncResult = SmtpCommands.LogWriter.sol(Session, Session.Options.GetClientDomain(), heloCallback, this);
            if (asyncResult.CompletedSynchronously)
            {
                Session.authMechanisms = AuthMechanisms.Login;
                SmtpCommands.LogWriter.sol(asyncResult);
                Authenticate();
                return true;
            }
            return false;
        }

        private static void OnHeloCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                state.Session.authMechanisms = AuthMechanisms.Login;
                SmtpCommands.LogWriter.sol(asyncResult);
                state.Authenticate();
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// Once the upgrade command completes, the NetworkStream is wrapped in a SecureStream and
        /// swapped in, and the reader is rebuilt. The extended greeting is then sent again, which
        /// finds the stream secure and goes on to authentication.
        /// </summary>
        private bool StartTls()
        {
            IAsyncResult asyncResult = SmtpCommands.CertificateValidator.jyx(Session, new AsyncCallback(OnStartTlsCompleted), this);
            if (asyncResult.CompletedSynchronously)
            {
                SmtpCommands.CertificateValidator.jyx(asyncResult);
                // The cast requires the stream at this point to be a NetworkStream; the stream
                // must not have been wrapped already.
                SecureStream stream = new SecureStream(Session.gyy.__n4a44dc15364204a80fe80e90().vdf(), (NetworkStream)Session.gyy.jyq(), Session.gzj(), Session.gyy.__n4a44dc15364204a80fe80e90(), Session.Options, gzr.jxd(), null);
                Session.gyy.jyi(stream);
                Session.reader = new ReplyReader(Session.gyy.jyq());
                SendEhlo();
                return true;
            }
            return false;
        }

        private static void OnStartTlsCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                SmtpCommands.CertificateValidator.jyx(asyncResult);
                SecureStream stream = new SecureStream(state.Session.gyy.__n4a44dc15364204a80fe80e90().vdf(), (NetworkStream)state.Session.gyy.jyq(), state.Session.gzj(), state.Session.gyy.__n4a44dc15364204a80fe80e90(), state.Session.Options, state.gzr.jxd(), null);
                state.Session.gyy.jyi(stream);
                state.Session.reader = new ReplyReader(state.Session.gyy.jyq());
                state.SendEhlo();
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// gzt is shared by all authentication steps and is pre-incremented, so each call resumes
        /// with the mechanism after the last one tried and never retries it. Without a credential,
        /// or once the list runs out, the session is marked connected and the operation completes
        /// successfully.
        /// </summary>
        private void Authenticate()
        {
            if (Session.gza != null)
            {
                while (++gzt < Session.gyz.Length)
                {
                    AuthMechanism3 mechanism = Session.gyz[gzt];
                    if (!Session.IsMechanismSupported(mechanism))
                    {
                        continue;
                    }
                    NetworkCredential networkCredential = Session.gza.__n5feceb66ffc86f38d952786c(gzv, gzu, mechanism.__n5feceb66ffc86f38d952786c());
                    if (networkCredential == null)
                    {
                        continue;
                    }
                    EncodedCredential data = Session.CreateAuthData(mechanism, networkCredential, gzr);
                    if (data == null || data.Value() == null)
                    {
                        continue;
                    }
                    IAsyncResult asyncResult = SmtpCommands.Transport.fsn(Session, Session.gyz[gzt].__n5feceb66ffc86f38d952786c(), data.Value(), authCallback, this);
                    if (!asyncResult.CompletedSynchronously)
                    {
                        return;
                    }
                    SmtpResponse response = SmtpCommands.Transport.fsn(asyncResult);
                    if (response.ygk() == ReplyCode.ServerChallenge)
                    {
                        gzs = response.ygj();
                        // A false result means the exchange is pending or has already completed
                        // the operation, so returning avoids completing twice; true means the
                        // server rejected it and the next mechanism is tried.
                        if (!ContinueAuthentication())
                        {
                            return;
                        }
                        continue;
                    }
                    // A reply that is neither a challenge nor success falls through, and the loop
                    // moves to the next mechanism.
                    if (response.ygk() == ReplyCode.AuthenticationSuccessful)
                    {
                        mechanism.__n5feceb66ffc86f38d952786c(Session);
                        Session.gyt = true;
                        break;
                    }
                }
            }
            Session.gyt = true;
            aqi();
        }

        /// <summary>
        /// Resumes after an initial auth command completes asynchronously. A challenge goes to
        /// ContinueAuthentication, success finishes the operation, and any other reply moves on to
        /// the next mechanism.
        /// </summary>
        private static void OnAuthCommandCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                SmtpResponse response = SmtpCommands.Transport.fsn(asyncResult);
                if (response.ygk() == ReplyCode.ServerChallenge)
                {
                    state.gzs = response.ygj();
                    if (state.ContinueAuthentication())
                    {
                        state.Authenticate();
                    }
                    return;
                }
                if (response.ygk() == ReplyCode.AuthenticationSuccessful)
                {
                    state.Session.gyz[state.gzt].__n5feceb66ffc86f38d952786c(state.Session);
                    state.Session.gyt = true;
                    state.aqi();
                    return;
                }
                state.Authenticate();
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }

        /// <summary>
        /// Answers challenges stored in gzs until the exchange ends. Returns false when the reply
        /// is pending (OnAuthContinueCompleted resumes) or after success has already completed the
        /// operation; returns true when the server rejected the exchange. A mechanism that yields
        /// no data for a challenge aborts the connect with an exception.
        /// </summary>
        private bool ContinueAuthentication()
        {
            while (true)
            {
                EncodedCredential data = Session.gyz[gzt].__n5feceb66ffc86f38d952786c(gzs, null, Session);
                if (data == null)
                {
                    throw new ProtocolException("Failed due to lack of credentials.");
                }
                IAsyncResult asyncResult = SmtpCommands.Transport.fsn(Session, data.Value(), authContinueCallback, this);
                if (!asyncResult.CompletedSynchronously)
                {
                    return false;
                }
                SmtpResponse response = SmtpCommands.Transport.fsn(asyncResult);
                if (response.ygk() == ReplyCode.AuthenticationSuccessful)
                {
                    Session.gyz[gzt].__n5feceb66ffc86f38d952786c(Session);
                    Session.gyt = true;
                    aqi();
                    return false;
                }
                if (response.ygk() != ReplyCode.ServerChallenge)
                {
                    return true;
                }
                gzs = response.ygj();
            }
        }

        /// <summary>
        /// Resumes a pending challenge reply: success completes the operation, another challenge
        /// re-enters ContinueAuthentication, and any other reply moves to the next mechanism.
        /// </summary>
        private static void OnAuthContinueCompleted(IAsyncResult asyncResult)
        {
            if (asyncResult.CompletedSynchronously)
            {
                return;
            }
            ConnectAsyncState state = (ConnectAsyncState)asyncResult.AsyncState;
            try
            {
                SmtpResponse response = SmtpCommands.Transport.fsn(asyncResult);
                if (response.ygk() == ReplyCode.AuthenticationSuccessful)
                {
                    state.Session.gyz[state.gzt].__n5feceb66ffc86f38d952786c(state.Session);
                    state.Session.gyt = true;
                    state.aqi();
                    return;
                }
                if (response.ygk() == ReplyCode.ServerChallenge)
                {
                    state.gzs = response.ygj();
                    if (state.ContinueAuthentication())
                    {
                        state.Authenticate();
                    }
                    return;
                }
                state.Authenticate();
            }
            catch (Exception ex)
            {
                state.aqh(ex);
            }
        }
    }
}
