/*
 * Opens a pooled network connection to an IMAP server, reads the greeting and capability list, and
 * then logs in. Connect picks a cached connection, wraps it in TLS when AuthPending is set,
 * records the greeting and parses the advertised AUTH= mechanisms into the supportedAuth flags.
 * Authenticate, or ResumeSession with the last connection info, reads those flags to choose which
 * Endpoints to try. It falls back to the mechanism at index 0. The reader, the authenticated flag
 * and the capability flags are shared state, so Connect must run before any authentication call.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using RenvoNex.Implementation.Imap;
using RenvoNex.Implementation.Imap.Authentication;

internal partial class ImapSession2 : NetworkRequest {
    /// <summary>
    /// Runs when the cache creates an entry: it asks the endpoint held in the connect state for a
    /// credential.
    /// </summary>
    internal override void OnConnectCallback(object state) {
        NetworkRequest.ConnectState connectState = (NetworkRequest.ConnectState)state;
        connectState.Endpoint.CreateCredential(null, connectState.Credential, connectState.Owner);
    }

    /// <summary>
    /// The TimeSpan.MaxValue argument gives pooled connections no time limit.
    /// </summary>
    internal override ConnectionHandle CreateConnection(CachedEntry entry) {
        return new TimedOperation(entry, TimeSpan.MaxValue, false);
    }

    internal override NetworkRequest.SendResult CreateSendResult(NetworkRequest request, string command, int timeout, AuthContext context, AsyncCallback callback, object asyncState) {
        return new ConnectAsyncResult(request, command, timeout, context, callback, asyncState);
    }

    internal ImapSession2(ImapSession session, ImapHostInfo hostInfo, Channel channel, AuthMechanism[] mechanisms) : base(channel, mechanisms) {
        this.hostInfo = hostInfo;
        this.session = session;
        commandQueue = new CommandQueue();
    }

    internal ImapResponseReader GetReader() {
        return reader;
    }

    /// <summary>
    /// This reports authentication, not the socket state: it is true only after a tagged OK from a
    /// login, or after a PREAUTH greeting.
    /// </summary>
    internal bool IsConnected() {
        return authenticated;
    }

    internal CommandQueue GetCommandQueue() {
        return commandQueue;
    }

    /// <summary>
    /// Uses double-checked locking, so only one caller closes and clears Connection. IsWriting is
    /// cleared on every call, even when the session was already closed, so Connect can run again.
    /// Any exception is swallowed.
    /// </summary>
    internal override void Close() {
        try {
            if (!IsClosed) {
                lock (this) {
                    if (!IsClosed) {
                        if (Connection != null) {
                            Connection.Close();
                            Connection = null;
                        }
                        IsClosed = true;
                    }
                }
            }
            IsWriting = false;
        } catch {
        }
    }

    /// <summary>
    /// Resets the flags to ClearText and then adds one flag for each known mechanism. The names
    /// must match exactly, in all caps or all lower case. For example, "IMAP4rev1 AUTH=PLAIN
    /// AUTH=XOAUTH2" sets Plain and XOAUTH2, and "AUTH=Plain" adds nothing.
    /// </summary>
    internal void ParseCapabilities(string[] capabilityLines) {
        supportedAuth = SupportedAuth.ClearText;
        foreach (string line in capabilityLines) {
            int start = 0;
            int end = 0;
            do {
                start = line.IndexOf("AUTH=", start, StringComparison.InvariantCultureIgnoreCase);
                if (start <= -1) {
                    break;
                }
                // The token runs up to the next space, or to the end of the line for the last
                // token.
                end = line.IndexOf(' ', start + "AUTH=".Length);
                if (end == -1) {
                    end = line.Length;
                }
                string mechanism = line.Substring(start + "AUTH=".Length, end - start - "AUTH=".Length);
                switch (mechanism) {
                    case "LOGIN":
                    case "login":
                        supportedAuth |= SupportedAuth.Login;
                        break;
                    case "gssapi":
                    case "GSSAPI":
                        supportedAuth |= SupportedAuth.GGSAPI;
                        break;
                    case "PLAIN":
                    case "plain":
                        supportedAuth |= SupportedAuth.Plain;
                        break;
                    case "NTLM":
                    case "ntlm":
                        supportedAuth |= SupportedAuth.NTLM;
                        break;
                    case "XOAUTH2":
                        supportedAuth |= SupportedAuth.XOAUTH2;
                        break;
                }
                // The search resumes at the space after the token, and the loop stops once too few
                // characters remain for another "AUTH=".
                start = end;
            } while (start < line.Length - "AUTH=".Length);
        }
    }

    /// <summary>
    /// Maps authenticator types to capability flags. LoginAuthenticator3 needs NTLM and
    /// LoginMechanism needs XOAUTH2. Any other mechanism type is reported as unsupported.
    /// </summary>
    internal bool IsMechanismSupported(AuthMechanism mechanism) {
        if (mechanism is LoginAuthenticator && (supportedAuth & SupportedAuth.Login) != 0) {
            return true;
        }
        if (mechanism is LoginAuthenticator3 && (supportedAuth & SupportedAuth.NTLM) != 0) {
            return true;
        }
        if (mechanism is SaslPlainMechanism && (supportedAuth & SupportedAuth.Plain) != 0) {
            return true;
        }
        if (mechanism is LoginMechanism && (supportedAuth & SupportedAuth.XOAUTH2) != 0) {
            return true;
        }
        return false;
    }

    internal override void Connect(string host, int port) {
        // IsWriting is set only at the end of a successful Connect, so a second Connect without
        // Close fails.
        if (IsWriting) {
            throw new InvalidOperationException("Already connected.");
        }
        ConnectionInfo connectionInfo = new ConnectionInfo(host, port);
        PendingConnection = EntryCache.GetOrAddEntry(connectionInfo, "", new ConnectCallback(OnConnectCallback));
        ConnectionHandle connection = PendingConnection.Acquire(this, (ConnectOptions)null, Timeout);
        CredentialEntry entry = ((TimedOperation)connection).State as CredentialEntry;
        // Cached connections whose stored credential entry does not match Server are closed and
        // another is acquired. A connection whose state is not a CredentialEntry is used as it is.
        while (entry != null && !entry.MatchesCredential(Server)) {
            connection.Close();
            connection = PendingConnection.Acquire(this, (ConnectOptions)null, Timeout);
            entry = ((TimedOperation)connection).State as CredentialEntry;
        }
        lock (this) {
            // Swaps under the lock so Close cannot race the assignment. The previous connection is
            // closed unless the pool returned the same one.
            if (Connection != null && Connection != connection) {
                Connection.Close();
            }
            Connection = connection;
        }
        ((TimedOperation)connection).State = Server;
        reader = new ImapResponseReader(connection.GetStream());
        connection.Start();
        lastConnectionInfo = connectionInfo;
        lastConnection = connection;
        bool readGreeting = true;
        if (AuthPending) {
            // In explicit mode the greeting is handled by the command sent before TLS starts, so
            // it is not read again afterwards. In implicit mode the greeting is read only after
            // TLS is in place.
            if (session.SecurityMode() == ImapSecurityMode.Explicit) {
                ImapKeywords.CloseHandler.Execute(this, TimeoutMs);
                readGreeting = false;
            } else {
                readGreeting = true;
            }
            SslStream secureStream = new SecureStreamWrapper(connectionInfo.Host(), connection.GetStream(), CertificateStore, connectionInfo, hostInfo, null, session.certificateValidationCallback);
            connection.SetStream(secureStream);
            // The reader is rebuilt because the old one still wraps the plain stream.
            reader = new ImapResponseReader(connection.GetStream());
        }
        if (readGreeting) {
            ImapResponseLine greeting = reader.StartCommand((string)null).ReadResponse();
            if (greeting.Status() != ImapStatusCode.Ok) {
                // A non-OK greeting that contains PREAUTH marks the session authenticated, so
                // login is skipped. The text must not be at index 0. A status that is still the
                // default value means nothing usable arrived.
                if (greeting.Message() != null && greeting.Message().IndexOf("PREAUTH") > 0) {
                    authenticated = true;
                } else if (greeting.Status() == default(ImapStatusCode)) {
                    throw new ImapException("Connection failed");
                }
            }
        }
        // Parsing runs only when a capability list came back. Otherwise supportedAuth keeps its
        // previous value.
        capabilities = ImapKeywords.CapabilityHandler.GetCapabilities(this, TimeoutMs);
        if (capabilities != null) {
            ParseCapabilities(capabilities);
        }
        IsWriting = true;
    }

    internal void ResumeSession() {
        Authenticate(lastConnectionInfo, lastConnection);
    }

    /// <summary>
    /// Index 0 of Endpoints is kept for the plain login fallback. The loop tries each later
    /// mechanism the server advertised, skipping any with no credential or no credential data.
    /// </summary>
    internal void Authenticate(ConnectionInfo connectionInfo, ConnectionHandle connection) {
        bool attempted = false;
        if (authenticated) {
            return;
        }
        if (Server == null) {
            return;
        }
        for (int index = 1; index < Endpoints.Length; index++) {
            if (!IsMechanismSupported(Endpoints[index])) {
                continue;
            }
            NetworkCredential credential = Server.GetCredential(connectionInfo.Host(), connectionInfo.Port(), Endpoints[index].GetName());
            if (credential == null) {
                continue;
            }
            SaslCredential saslCredential = CreateSaslCredential(Endpoints[index], credential, (AuthContext)null);
            if (saslCredential == null || saslCredential.Data() == null) {
                continue;
            }
            ImapResponseLine response;
            // Base64 data is sent as the command's initial argument. Other data waits for a "+"
            // continuation and is then sent on its own.
            if (saslCredential.IsBase64()) {
                response = CommandSender.SendOptionalArgCommand(this, Endpoints[index].GetName(), saslCredential.Data(), TimeoutMs);
            } else {
                response = CommandSender.SendOptionalArgCommand(this, Endpoints[index].GetName(), (string)null, TimeoutMs);
                if (response.TagType() == CommandTagType.PlusTag) {
                    response = ImapKeywords.LoginHandler.SendDirect(this, saslCredential.Data(), TimeoutMs);
                }
            }
            if (response.TagType() == CommandTagType.IdentifierTag && response.Status() == ImapStatusCode.Ok) {
                authenticated = true;
                break;
            }
            // The loop stops after a success, and the login fallback below then returns because
            // authenticated is set; after a failure each later supported mechanism is tried.
            attempted = true;
        }
        // Always called. It returns at once if a mechanism succeeded. If one was attempted and
        // failed, it is told to retry once.
        AuthenticateWithLogin(connectionInfo, attempted);
    }

    private void AuthenticateWithLogin(ConnectionInfo connectionInfo, bool retry) {
        if (authenticated) {
            return;
        }
        NetworkCredential credential = Server.GetCredential(connectionInfo.Host(), connectionInfo.Port(), Endpoints[0].GetName());
        if (credential == null) {
            return;
        }
        SaslCredential saslCredential = CreateSaslCredential(Endpoints[0], credential, (AuthContext)null);
        if (saslCredential == null || saslCredential.Data() == null) {
            return;
        }
        // Success requires an OK with a command tag. An OK that is not tagged returns without
        // authenticating or throwing.
        ImapResponseLine response = ImapKeywords.LsubHandler.SendResponse(this, saslCredential.Data(), TimeoutMs);
        if (response.TagType() == CommandTagType.IdentifierTag && response.Status() == ImapStatusCode.Ok) {
            authenticated = true;
            return;
        }
        if (response.Status() == ImapStatusCode.Ok) {
            return;
        }
        // After an earlier mechanism failed, the login is tried a second time. The nested call
        // passes false, so a second failure throws.
        if (retry) {
            AuthenticateWithLogin(connectionInfo, false);
            return;
        }
        throw new ImapException(response.Status(), response.Message());
    }

    private SaslCredential CreateSaslCredential(AuthMechanism mechanism, NetworkCredential credential, AuthContext context) {
        return mechanism.CreateCredential(null, credential, this);
    }

    /// <summary>
    /// Its completion callback does nothing.
    /// </summary>
    internal class ConnectAsyncResult : NetworkRequest.SendResult {
        internal ConnectAsyncResult(NetworkRequest request, string command, int timeout, AuthContext context, AsyncCallback callback, object asyncState) : base(request, command, timeout, context, callback, asyncState) {
        }

        internal override void OnComplete(bool completedSynchronously) {
        }
    }
}
