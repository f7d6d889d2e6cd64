/*
 * Manages one client connection to a server. BeginConnect gets or creates a cached entry for the
 * host and port, then starts a PendingRequest that the caller finishes through EndOperation.
 * Outgoing bytes collect in writeBuffer and are written to transport either by Flush or by the
 * BeginFlush/EndFlush pair, and each clears the buffer after the write. CloseInternal and Abort
 * use the isClosing flag and a lock on the instance, so between them they close the transport at
 * most once.
 */
using System;
using System.Globalization;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Security.Authentication;

internal partial class ServerConnection
{
    internal bool isOpen;
    internal bool isClosing;
    internal bool isStreamOpened;
    /// <summary>
    /// Created once in the constructor and passed to every stream returned by OpenReadStream, so
    /// that stream can call ConnectionDropped.
    /// </summary>
    internal EventHandler streamEventHandler;
    internal CacheEntry pendingOperation;
    internal Channel2 transport;
    internal ICredentialProvider2[] endpoints;
    internal ICredentialProvider proxy;
    internal bool isSecure;
    internal X509CertificateCollection clientCertificates;
    internal ByteBuffer writeBuffer = new ByteBuffer();
    internal int timeout = 100000;

    internal ServerConnection(ICredentialProvider proxy, ICredentialProvider2[] endpoints)
    {
        this.proxy = proxy;
        this.endpoints = endpoints;
        streamEventHandler = new EventHandler(ConnectionDropped);
    }

    internal ByteBuffer GetWriteBuffer()
    {
        return writeBuffer;
    }

    internal bool GetIsOpen()
    {
        return isOpen;
    }

    internal bool GetIsStreamOpened()
    {
        return isStreamOpened;
    }

    internal bool GetIsSecure()
    {
        return isSecure;
    }

    internal void SetIsSecure(bool value)
    {
        isSecure = value;
    }

    internal int GetTimeout()
    {
        return timeout;
    }

    internal void SetTimeout(int value)
    {
        timeout = value;
    }

    internal X509CertificateCollection GetClientCertificates()
    {
        return clientCertificates;
    }

    internal void SetClientCertificates(X509CertificateCollection value)
    {
        clientCertificates = value;
    }

    internal virtual IAsyncResult BeginConnect(string host, int port, ConnectState callback, AsyncCallback asyncCallback, object state)
    {
        CacheRequest target = new CacheRequest(host, port);
        if (GetIsSecure() && GetClientCertificates() != null && GetClientCertificates().Count > 0)
        {
            int certificatesHash = GetClientCertificates().GetHashCode();
            pendingOperation = ItemCache.GetOrCreate(target, certificatesHash.ToString(NumberFormatInfo.InvariantInfo), new ResolverDelegate(CreateTransport));
        }
        else
        {
            pendingOperation = ItemCache.GetOrCreate(target, "", new ResolverDelegate(CreateTransport));
        }
        // The request is started and returned as the IAsyncResult, and callers pass it to
        // EndOperation to get the outcome.
        PendingRequest request = CreatePendingRequest(this, host, port, callback, asyncCallback, state);
        request.Start(false);
        return request;
    }

    internal Stream OpenReadStream()
    {
        EventedStream readStream = new EventedStream(transport.GetInnerStream(), streamEventHandler);
        // The flag is set only once the wrapper exists, and ConnectionDropped clears it when the
        // wrapper raises the handler.
        isStreamOpened = true;
        return readStream;
    }

    internal Stream GetTransport()
    {
        return transport;
    }

    internal virtual IAsyncResult BeginFlush(AsyncCallback callback, object state)
    {
        // The buffer is not cleared here; EndFlush resets it after the write completes, so every
        // BeginFlush must be paired with EndFlush.
        return transport.BeginWrite(writeBuffer.ToArray(), 0, writeBuffer.Length, callback, state);
    }

    internal virtual void EndFlush(IAsyncResult asyncResult)
    {
        transport.EndWrite(asyncResult);
        writeBuffer.Reset();
    }

    internal virtual void Flush()
    {
        transport.Write(writeBuffer.ToArray(), 0, writeBuffer.Length);
        writeBuffer.Reset();
    }

    internal void CloseInternal()
    {
        // isClosing is checked once outside the lock as a fast path and again inside it, so
        // concurrent callers close and null the transport only once; isOpen is cleared on every
        // call.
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
        isOpen = false;
    }

    internal virtual void Send(string source, int length)
    {
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Network IOs that throws errors are handled")]
    internal virtual void Abort()
    {
        // Runs the same close sequence as CloseInternal, but any exception from closing is
        // swallowed, so Abort never throws.
        try
        {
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
            isOpen = false;
        }
        catch
        {
        }
    }

    private void ConnectionDropped(object sender, EventArgs args)
    {
        isStreamOpened = false;
    }

    internal virtual void AuthenticateCallback(object state)
    {
        AuthenticationContext context = (AuthenticationContext)state;
        // Unpacks the single state object built as an AuthenticationContext and asks that endpoint
        // for a setting with a null name, the stored credential and the stored connection.
        context.endpoint.GetSetting((string)null, context.credential, (object)context.connection);
    }

    private SettingEntry TryAuthenticate(ICredentialProvider2 endpoint, NetworkCredential credential, ConnectState state)
    {
        return endpoint.GetSetting((string)null, credential, (object)this);
    }

    internal void EndOperation(IAsyncResult asyncResult)
    {
        // Blocks until the operation finishes. A failure arrives as an Exception result and is
        // rethrown here; any other result is discarded.
        object result = ((AsyncOperationResult)asyncResult).WaitForResult();
        if (result is Exception)
        {
            throw (Exception)result;
        }
    }

    /// <summary>
    /// Holds a connection, an endpoint and a credential together in readonly fields so they can
    /// travel as the one state argument to AuthenticateCallback.
    /// </summary>
    internal class AuthenticationContext
    {
        internal readonly ServerConnection connection;
        internal readonly ICredentialProvider2 endpoint;
        internal readonly NetworkCredential credential;

        internal AuthenticationContext(ServerConnection connection, ICredentialProvider2 endpoint, NetworkCredential credential)
        {
            this.connection = connection;
            this.endpoint = endpoint;
            this.credential = credential;
        }
    }

    internal partial class PendingRequest : AsyncOperationResult
    {
        internal readonly ConnectState options;
        internal string statusText;
        internal int port;
        internal string host;
        internal int resultCode = -1;

        /// <summary>
        /// The base result gets null plus the caller's state and callback. Host, port and options
        /// are kept on the request.
        /// </summary>
        internal PendingRequest(ServerConnection connection, string host, int port, ConnectState options, AsyncCallback callback, object state) : base(null, state, callback)
        {
            this.host = host;
            this.port = port;
            this.options = options;
            this.connection = connection;
        }
    }
}
