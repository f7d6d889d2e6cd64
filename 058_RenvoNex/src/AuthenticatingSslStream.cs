/*
 * SslStream whose TLS client handshake happens lazily, on the first synchronous or asynchronous
 * read or write, rather than up front. Each I/O override calls EnsureAuthenticated, which performs
 * the handshake under a lock, optionally inside a captured execution context.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System;

internal partial class AuthenticatingSslStream : SslStream
{
    private string targetHost;

    private X509CertificateCollection clientCertificates;

    private CacheRequest cacheRequest;

    private object syncRoot;

    private ExecutionContext executionContext;

    private object authenticationLock;

    public override int Read(byte[] buffer, int offset, int count)
    {
        EnsureAuthenticated();
        return base.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        EnsureAuthenticated();
        base.Write(buffer, offset, count);
    }

    public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        EnsureAuthenticated();
        return base.BeginRead(buffer, offset, count, callback, state);
    }

    public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        EnsureAuthenticated();
        return base.BeginWrite(buffer, offset, count, callback, state);
    }

    private void AuthenticateCallback(object state)
    {
        try
        {
            // The client handshake is limited to TLS 1.2, and the last argument turns off
            // certificate revocation checking.
            AuthenticateAsClient(targetHost, clientCertificates, SslProtocols.Tls12, false);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    private void EnsureAuthenticated()
    {
        // This is a cheap check without the lock. It is repeated once the lock is held, because
        // another thread may have authenticated in between.
        if (IsAuthenticated)
        {
            return;
        }
        object lockObject = null;
        bool lockTaken = false;
        try
        {
            // lockTaken becomes true only once the monitor is held, so the finally block releases
            // it only in that case, even if Enter itself throws.
            Monitor.Enter(lockObject = authenticationLock, ref lockTaken);
            if (!IsAuthenticated)
            {
                if (executionContext == null)
                {
                    AuthenticateCallback(null);
                }
                else
                {
                    // The handshake runs inside a copy of the stored context, so the stored
                    // instance itself is left untouched for later calls.
                    ExecutionContext.Run(executionContext.CreateCopy(), AuthenticateCallback, null);
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(lockObject);
            }
        }
    }
}
