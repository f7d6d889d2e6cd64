/*
 * Abstract base for a secured connection. It keeps its settings behind virtual getters and
 * setters: credential sources, transport, connected flag, renegotiation switch, client
 * certificates, certificate validation callback and timeout. Subclasses supply the stream, the
 * blocking connect and the Begin/End asynchronous connect. The stream helpers here first check
 * that GetStream returns non-null; otherwise they do nothing or report false.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

internal abstract class SecureTransport {
    internal ICredentialProvider2[] Sources;

    internal ICredentialProvider Transport;

    internal bool connected;

    internal bool allowRenegotiation;

    internal X509CertificateCollection clientCertificates;

    internal RemoteCertificateValidationCallback certificateValidator;

    internal abstract ServerConnection GetStream();

    internal abstract void Connect(string host, int port);

    internal abstract IAsyncResult BeginConnect(string host, int port, ConnectState state, AsyncCallback callback, object asyncState);

    /// <summary>
    /// Takes the IAsyncResult returned by BeginConnect, following the Begin/End asynchronous
    /// pattern.
    /// </summary>
    internal abstract void EndConnect(IAsyncResult result);

    /// <summary>
    /// Defaults to 100000 ms, which is 100 seconds, until SetTimeoutMilliseconds changes it.
    /// </summary>
    internal int timeoutMilliseconds = 100000;

    internal SecureTransport() {
    }

    internal SecureTransport(ICredentialProvider2[] sources) {
        this.Sources = sources;
    }

    internal virtual ICredentialProvider GetTransport() {
        return this.Transport;
    }

    internal virtual void SetTransport(ICredentialProvider value) {
        this.Transport = value;
    }

    internal virtual bool GetConnected() {
        return this.connected;
    }

    internal virtual void SetConnected(bool value) {
        this.connected = value;
    }

    internal virtual bool IsStreamReady() {
        if (this.GetStream() != null) {
            return this.GetStream().GetIsOpen();
        }
        return false;
    }

    internal virtual int GetTimeoutMilliseconds() {
        return this.timeoutMilliseconds;
    }

    internal virtual void SetTimeoutMilliseconds(int value) {
        // Zero is accepted; only negative values throw.
        if (value < 0) {
            throw new ArgumentOutOfRangeException("value");
        }
        this.timeoutMilliseconds = value;
    }

    internal virtual bool GetAllowRenegotiation() {
        return this.allowRenegotiation;
    }

    internal virtual void SetAllowRenegotiation(bool value) {
        this.allowRenegotiation = value;
    }

    internal virtual X509CertificateCollection GetClientCertificates() {
        // Created on first request and then kept, so certificates added to the returned collection
        // stay attached to this transport.
        if (this.clientCertificates == null) {
            this.clientCertificates = new X509CertificateCollection();
        }
        return this.clientCertificates;
    }

    internal virtual void CloseStream() {
        if (this.GetStream() != null) {
            this.GetStream().__n5feceb66ffc86f38d952786c();
        }
    }

    internal virtual void FlushStream() {
        if (this.GetStream() != null) {
            this.GetStream().CloseInternal();
        }
    }
}
