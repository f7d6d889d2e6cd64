/*
 * Opens and authenticates one mail server connection on top of ServerConnection. Connect takes a
 * pooled transport from ItemCache and wraps it in a ResponseParser, upgrading it to TLS when
 * isSecure is set. It then reads the greeting and turns the advertised AUTH= mechanisms into
 * Capabilities flags. Authenticate walks the configured mechanisms that IsMechanismSupported
 * accepts and then falls back to endpoints[0] through AuthenticateFallback. Connect must run
 * before Authenticate or RestoreSession, because it sets Target, Socket2 and MailTransport. The
 * transport field is shared with the close method, and both guard it with a lock on this.
 */
using System;
using System.Net;
using System.Net.Security;

internal partial class MailConnection : ServerConnection
{
    internal override void AuthenticateCallback(object state)
    {
        // The state passed in must be an AuthenticationContext; the cast throws on any other type,
        // and the SettingEntry that GetSetting returns is discarded.
        ServerConnection.AuthenticationContext context = (ServerConnection.AuthenticationContext)state;
        context.endpoint.GetSetting(null, context.credential, context.connection);
    }

    internal override Channel2 CreateTransport(CacheEntry entry)
    {
        // Connect passes this method to ItemCache as the ResolverDelegate, so each newly created
        // pooled transport is a TimedSession with a TimeSpan.MaxValue timeout.
        return new TimedSession(entry, TimeSpan.MaxValue, false);
    }

    internal override ServerConnection.PendingRequest CreatePendingRequest(ServerConnection connection, string host, int port, ConnectState state, AsyncCallback callback, object asyncState)
    {
        // The ConnectResult returned here does nothing on completion, so callers get only what the
        // base PendingRequest does.
        return new ConnectResult(connection, host, port, state, callback, asyncState);
    }

    internal MailConnection(ImapClient2 protocol, ImapFolderImpl options, ICredentialProvider credentialProvider, ICredentialProvider2[] mechanisms)
        : base(credentialProvider, mechanisms)
    {
        Options = options;
        Protocol = protocol;
        // Each connection gets its own ResponseTagQueue, which no other instance shares.
        ResponseBuffer = new ResponseTagQueue();
    }

    internal ResponseParser GetTransport2()
    {
        return MailTransport;
    }

    internal bool GetIsAuthenticated()
    {
        return IsAuthenticated;
    }

    internal ResponseTagQueue GetResponseBuffer()
    {
        return ResponseBuffer;
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        try
        {
            // The first check skips taking the lock once closing has begun, and the check inside
            // the lock stops two callers from closing the same transport.
            if (!isClosing)
            {
                lock (this)
                {
                    if (!isClosing && transport != null)
                    {
                        transport.Close();
                        transport = null;
                    }
                    isClosing = true;
                }
            }
            // isOpen is cleared even when closing had already started, and any exception from
            // Close is swallowed, so this method never throws.
            isOpen = false;
        }
        catch { }
    }

    internal void ParseAuthMechanisms(string[] capabilities)
    {
        // The flags are reset to Basic before parsing, so mechanisms from an earlier capability
        // list do not carry over.
        Capabilities = ClientCapabilities.Basic;
        foreach (string text in capabilities)
        {
            int start = 0;
            int end;
            do
            {
                start = text.IndexOf("AUTH=", start, StringComparison.InvariantCultureIgnoreCase);
                if (start <= -1)
                {
                    break;
                }
                // A mechanism name runs from just after "AUTH=" to the next space or the end of
                // the token. For "IMAP4rev1 AUTH=PLAIN AUTH=LOGIN" (31 chars), the first match is
                // at 10, the space at 20, giving Substring(15, 5) = "PLAIN". The next match is at
                // 21 with no space, so end = 31 and the name is "LOGIN".
                end = text.IndexOf(' ', start + "AUTH=".Length);
                if (end == -1)
                {
                    end = text.Length;
                }
                string mechanism = text.Substring(start + "AUTH=".Length, end - start - "AUTH=".Length);
                // Matching is exact, so only the spellings listed are recognised; any other
                // mechanism name is ignored.
                switch (mechanism)
                {
                    case "LOGIN":
                    case "login":
                        Capabilities |= ClientCapabilities.Login;
                        break;
                    case "gssapi":
                    case "GSSAPI":
                        Capabilities |= ClientCapabilities.Gssapi;
                        break;
                    case "PLAIN":
                    case "plain":
                        Capabilities |= ClientCapabilities.Plain;
                        break;
                    case "NTLM":
                    case "ntlm":
                        Capabilities |= ClientCapabilities.Ntlm;
                        break;
                    case "XOAUTH2":
                        Capabilities |= ClientCapabilities.XOAuth2;
                        break;
                }
                start = end;
            }
            while (start < text.Length - "AUTH=".Length);
        }
    }

    internal bool IsMechanismSupported(ICredentialProvider2 mechanism)
    {
        // Each authenticator type is mapped to one capability flag, and any type not listed is
        // reported as unsupported.
        if (mechanism is LoginAuthenticator && (Capabilities & ClientCapabilities.Login) != 0)
        {
            return true;
        }
        if (mechanism is LoginAuthenticator3 && (Capabilities & ClientCapabilities.Basic) != 0)
        {
            return true;
        }
        if (mechanism is PlainAuthenticator2 && (Capabilities & ClientCapabilities.Plain) != 0)
        {
            return true;
        }
        if (mechanism is ImapMoveExtension && (Capabilities & ClientCapabilities.XOAuth2) != 0)
        {
            return true;
        }
        return false;
    }

    internal void Connect(string host, int port)
    {
        if (isOpen)
        {
            throw new InvalidOperationException("Already connected.");
        }
        CacheRequest target = new CacheRequest(host, port);
        pendingOperation = ItemCache.GetOrCreate(target, "", new ResolverDelegate(CreateTransport));
        // The cache may hand back a stream that is still signed in with another credential. Such
        // streams are closed and replaced until one has no LoginCredential or one matching proxy.
        Channel2 stream = pendingOperation.arv(this, null, GetTimeout());
        LoginCredential credential = ((TimedSession)stream).Credentials as LoginCredential;
        while (credential != null && !credential.IsSameCredential(proxy))
        {
            stream.Close();
            stream = pendingOperation.arv(this, null, GetTimeout());
            credential = ((TimedSession)stream).Credentials as LoginCredential;
        }
        lock (this)
        {
            // The assignment is made under the same lock the close method uses, so closing never
            // sees a half-set transport.
            transport = stream;
        }
        ((TimedSession)stream).Credentials = proxy;
        MailTransport = new ResponseParser(stream.GetInnerStream());
        stream.ApplyTimeoutSetting();
        Target = target;
        Socket2 = stream;
        bool readGreeting = true;
        if (isSecure)
        {
            if (Protocol.GetCallback() == ReadMode.StartTls)
            {
                ReservedWordTables.SharedInstance19.ExecuteCommand(this, timeout);
                readGreeting = false;
            }
            // Under StartTls the STARTTLS command is sent on the plain stream first and the
            // greeting is not read afterwards. The TLS stream then replaces the inner stream, and
            // MailTransport is rebuilt so later reads go through it.
            SslStream sslStream = new ClientTlsStream(target.vcl(), stream.GetInnerStream(), clientCertificates, target, Options, null, Protocol.certificateValidator);
            stream.SetInnerStream(sslStream);
            MailTransport = new ResponseParser(stream.GetInnerStream());
        }
        if (readGreeting)
        {
            ImapResponse greeting = MailTransport.CreateCommand(null).FetchFirst();
            if (greeting.Kind() != ServiceOperation.Ok)
            {
                // A non-OK greeting containing PREAUTH means the server
                // already signed the user in; any other non-OK kind except None is tolerated.
                if (greeting.Keyword() != null && greeting.Keyword().IndexOf("PREAUTH") >= 0)
                {
                    IsAuthenticated = true;
                }
                else if (greeting.Kind() == ServiceOperation.None)
                {
                    throw new ImapException("Connection failed");
                }
            }
        }
        // isOpen is set only after the capabilities are read, so an exception anywhere above
        // leaves the connection marked closed.
        Response = ReservedWordTables.SharedInstance03.GetCapabilities(this, timeout);
        if (Response != null)
        {
            ParseAuthMechanisms(Response);
        }
        isOpen = true;
    }

    internal void RestoreSession()
    {
        // Reuses the Target and Socket2 that Connect stored, so calling it before Connect passes
        // nulls.
        Authenticate(Target, Socket2);
    }

    /// <summary>
    /// endpoints[0] is reserved for the fallback; the loop tries every other mechanism the server
    /// advertised. The loop stops once IsAuthenticated is set.
    /// </summary>
    internal void Authenticate(CacheRequest target, Channel2 channel)
    {
        bool attempted = false;
        if (IsAuthenticated)
        {
            return;
        }
        if (proxy == null)
        {
            return;
        }
        // A mechanism is skipped when the server does not support it, when proxy has no credential
        // for it, or when it yields no initial response.
        for (int i = 1; i < endpoints.Length; i++)
        {
            if (!IsMechanismSupported(endpoints[i]))
            {
                continue;
            }
            NetworkCredential credential = proxy.GetCredential(target.vcl(), target.vcn(), endpoints[i].GetName());
            if (credential == null)
            {
                continue;
            }
            SettingEntry initialResponse = CreateInitialResponse(endpoints[i], credential, null);
            if (initialResponse == null || initialResponse.Name == null)
            {
                continue;
            }
            ImapResponse reply;
            // With Enabled the response goes inline with the command. Otherwise the command is
            // sent bare, and the response follows only if the server answers with a continuation.
            if (initialResponse.Enabled)
            {
                reply = Pop3CommandBuilder.SendOptionalCommand(this, endpoints[i].GetName(), initialResponse.Name, timeout);
            }
            else
            {
                reply = Pop3CommandBuilder.SendOptionalCommand(this, endpoints[i].GetName(), null, timeout);
                if (reply.Origin() == LoadStage.Continuation)
                {
                    reply = ReservedWordTables.SharedInstance02.SendRawCommand(this, initialResponse.Name, timeout);
                }
            }
            if (reply.Origin() == LoadStage.Tagged && reply.Kind() == ServiceOperation.Ok)
            {
                IsAuthenticated = true;
                break;
            }
            // attempted is set only after a failed exchange, so the fallback can retry only when
            // at least one mechanism was really tried.
            attempted = true;
        }
        AuthenticateFallback(target, attempted);
    }

    private void AuthenticateFallback(CacheRequest target, bool allowRetry)
    {
        if (IsAuthenticated)
        {
            return;
        }
        // proxy is non-null here because Authenticate returns early when it is null.
        NetworkCredential networkCredential = proxy.GetCredential(target.vcl(), target.vcn(), endpoints[0].GetName());
        if (networkCredential == null)
        {
            return;
        }
        SettingEntry responseData = CreateInitialResponse(endpoints[0], networkCredential, null);
        if (responseData == null || responseData.Name == null)
        {
            return;
        }
        ImapResponse reply = ReservedWordTables.SharedInstance12.SelectFolder(this, responseData.Name, timeout);
        if (reply.Origin() == LoadStage.Tagged && reply.Kind() == ServiceOperation.Ok)
        {
            IsAuthenticated = true;
            return;
        }
        // An untagged OK ends the attempt silently without marking the session as authenticated.
        if (reply.Kind() == ServiceOperation.Ok)
        {
            return;
        }
        if (!allowRetry)
        {
            throw new ImapException(reply.Kind(), reply.Keyword());
        }
        // The retry passes false, so the fallback runs at most twice. If attempted was true and
        // both tries fail, the second one throws ImapException with the reply's kind and keyword.
        AuthenticateFallback(target, false);
    }

    private SettingEntry CreateInitialResponse(ICredentialProvider2 mechanism, NetworkCredential credential, ConnectState state)
    {
        // The state argument is ignored; the mechanism receives this connection as its third
        // argument.
        return mechanism.GetSetting(null, credential, this);
    }

    internal class ConnectResult : ServerConnection.PendingRequest
    {
        internal ConnectResult(ServerConnection connection, string host, int port, ConnectState state, AsyncCallback callback, object asyncState)
            : base(connection, host, port, state, callback, asyncState)
        {
        }

        internal override void OnCompleted(bool completed)
        {
        }
    }
}
