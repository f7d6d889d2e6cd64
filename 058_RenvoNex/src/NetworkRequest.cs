internal partial class NetworkRequest {
    internal bool IsWriting;
    internal bool IsClosed;
    internal bool IsStreamInUse;
    internal System.EventHandler StreamClosedHandler;
    internal CachedEntry PendingConnection;
    internal ConnectionHandle Connection;
    internal AuthMechanism[] Endpoints;

    internal Channel Server;

    internal bool AuthPending;

    internal System.Security.Cryptography.X509Certificates.X509CertificateCollection CertificateStore;

    internal ByteBuffer2 WriteBuffer = new ByteBuffer2();
    internal int TimeoutMs = 100000;

    internal NetworkRequest(Channel server, AuthMechanism[] endpoints) {
        Server = server;
        Endpoints = endpoints;
        // The handler is created once, so every write stream reports to this same instance.
        StreamClosedHandler = OnStreamClosed;
    }

    internal virtual void OnConnect(object state) {
        ConnectState connectState = (ConnectState)state;
        connectState.Endpoint.CreateCredential(null, connectState.Credential, connectState.Owner);
    }

    internal virtual void OnStreamClosed(object sender, System.EventArgs e) {
        IsStreamInUse = false;
    }

    internal ByteBuffer2 SendBuffer
    {
        get { return WriteBuffer; }
    }

    internal bool get_IsWriting()
    {
        return IsWriting;
    }

    internal bool get_IsStreamInUse()
    {
        return IsStreamInUse;
    }

    internal bool get_AuthPending()
    {
        return AuthPending;
    }

    internal void set_AuthPending(bool value)
    {
        AuthPending = value;
    }

    internal int Timeout
    {
        get { return TimeoutMs; }
        set { TimeoutMs = value; }
    }

    internal System.Security.Cryptography.X509Certificates.X509CertificateCollection ClientCertificates
    {
        get { return CertificateStore; }
        set { CertificateStore = value; }
    }

    internal virtual System.IAsyncResult BeginConnect(string host, int port, AuthContext context, System.AsyncCallback callback, object state)
    {
        ConnectionInfo info = new ConnectionInfo(host, port);
        if (AuthPending && ClientCertificates != null && ClientCertificates.Count > 0)
        {
            // Connections are pooled per host and port and then per certificate key, so requests
            // with different client certificate collections do not share a connection. The key is
            // the collection's hash code formatted with the invariant culture, so it does not vary
            // with the current culture.
            PendingConnection = EntryCache.GetOrAddEntry(info, ClientCertificates.GetHashCode().ToString(System.Globalization.NumberFormatInfo.InvariantInfo), new ConnectCallback(OnConnect));
        }
        else
        {
            // Without pending authentication or any client certificates, every request to the same
            // host and port uses the single empty-key pool entry.
            PendingConnection = EntryCache.GetOrAddEntry(info, "", new ConnectCallback(OnConnect));
        }
        SendResult result = CreateSendResult(this, host, port, context, callback, state);
        result.Start(false);
        return result;
    }

    internal virtual System.IAsyncResult BeginFlush(System.AsyncCallback callback, object state)
    {
        // Only bytes up to the buffer's current position are sent. The buffer is reset in
        // EndFlush, not here, so it must not be changed until the write completes.
        return Connection.BeginWrite(WriteBuffer.GetBuffer(), 0, WriteBuffer.Position, callback, state);
    }

    internal virtual void EndFlush(System.IAsyncResult result)
    {
        Connection.EndWrite(result);
        // The reset happens only after EndWrite returns. If the write fails, the buffered data is
        // kept.
        WriteBuffer.Reset();
    }

    internal virtual void Flush()
    {
        Connection.Write(WriteBuffer.GetBuffer(), 0, WriteBuffer.Position);
        WriteBuffer.Reset();
    }

    internal virtual void Close()
    {
        // Close swallows every exception, so it can be called repeatedly and during cleanup
        // without throwing. CloseCore runs the same steps but lets exceptions reach the caller.
        try
        {
            // The first check avoids taking the lock once closed. It is repeated inside the lock
            // so that only one caller shuts the connection down and clears it.
            if (!IsClosed)
            {
                lock (this)
                {
                    if (!IsClosed && Connection != null)
                    {
                        Connection.Shutdown();
                        Connection = null;
                    }
                    IsClosed = true;
                }
            }
            IsWriting = false;
        }
        catch
        {
        }
    }

    internal void CloseCore() {
        if (!IsClosed) {
            lock (this) {
                if (!IsClosed && Connection != null) {
                    Connection.Shutdown();
                    Connection = null;
                }
                IsClosed = true;
            }
        }
        IsWriting = false;
    }

    internal virtual void Open(string host, int port) {
    }

    private SaslCredential CreateSaslCredential(AuthMechanism mechanism, System.Net.NetworkCredential credential, AuthContext context) {
        return mechanism.CreateCredential(null, credential, this);
    }

    internal void ThrowOnError(System.IAsyncResult result) {
        // The result object holds either a value or an exception. Only an exception is rethrown,
        // and any other value is ignored.
        object error = ((AsyncResultBase)result).GetResult();
        System.Exception exception = error as System.Exception;
        if (exception != null)
        {
            throw exception;
        }
    }

    internal System.IO.Stream OpenWriteStream() {
        CloseNotifyStream stream = new CloseNotifyStream(Connection.GetStream(), StreamClosedHandler);
        // The flag stays set until the returned stream is closed and raises StreamClosedHandler,
        // which clears it in OnStreamClosed.
        IsStreamInUse = true;
        return stream;
    }

    internal System.IO.Stream GetConnection() {
        return Connection;
    }

    internal class ConnectState {
        internal readonly NetworkRequest Owner;
        internal readonly AuthMechanism Endpoint;
        internal readonly System.Net.NetworkCredential Credential;
        internal ConnectState(NetworkRequest owner, AuthMechanism endpoint, System.Net.NetworkCredential credential) {
            Owner = owner;
            Endpoint = endpoint;
            Credential = credential;
        }
    }
    internal partial class SendResult : AsyncResultBase {
        internal readonly AuthContext Context;
        internal string Host;
        internal int StateIndex = -1;
        internal int Port;
        internal string Path;
        internal SendResult(NetworkRequest owner, string path, int port, AuthContext context, System.AsyncCallback callback, object state) : base((object)null, state, callback) {
            Path = path;
            Port = port;
            Context = context;
        }
    }
}
