/*
 * Reads a multi-line server reply without blocking and keeps the connection settings for a
 * transport client. LineReadResult.Start prepares the reader's buffers and enters ReadNext.
 * ReadNext loops while reads finish synchronously, and OnRead takes over when a read finishes
 * later. ProcessData passes each chunk of bytes to ReplyReader.ParseBuffer and builds one
 * SmtpResponse per parsed line. When the parser reaches Done, the unread bytes are pushed back and
 * the operation completes, and Complete(IAsyncResult) waits for that and returns the collected
 * responses. TransportClient validates host, port and credentials, and its setters refuse changes
 * while IsBusy is set.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// One pending reply read; the line, responses, bytesRead and statusLength fields carry parse
/// progress between callbacks.
/// </summary>
internal class LineReadResult : AsyncOperationResult
{
    private StringBuilder line;
    private ArrayList responses;
    private ReplyReader reader;
    /// <summary>
    /// One shared static delegate is used, because each callback finds its operation through
    /// AsyncState.
    /// </summary>
    private static AsyncCallback readCallback = new AsyncCallback(OnRead);
    private int bytesRead;
    /// <summary>
    /// Counts how many of the first four bytes of the current line have been skipped so far, across
    /// read chunks.
    /// </summary>
    private int statusLength;

    internal LineReadResult(ReplyReader reader, AsyncCallback callback, object state) : base(null, state, callback)
    {
        this.reader = reader;
    }

    internal void Start(ReplyReader2 session)
    {
        // If the reader belongs to another session or has already finished a reply, the operation
        // completes at once with an empty response list.
        if (reader.Session != session || reader.State == ParseState.Done)
        {
            responses = new ArrayList();
            Complete();
            return;
        }
        // Buffers are created once and kept on the reader, so later reads reuse them.
        if (reader.Buffer == null)
        {
            reader.Buffer = new byte[1024];
        }
        if (reader.CharBuffer == null)
        {
            reader.CharBuffer = new char[1024];
        }
        line = new StringBuilder();
        responses = new ArrayList();
        ReadNext();
    }

    /// <summary>
    /// Blocks until the read finishes, then copies the collected responses into a typed array.
    /// </summary>
    internal static SmtpResponse[] Complete(IAsyncResult result)
    {
        LineReadResult operation = (LineReadResult)result;
        operation.WaitForCompletion();
        return (SmtpResponse[])operation.responses.ToArray(typeof(SmtpResponse));
    }

    /// <summary>
    /// The loop handles reads that finish synchronously, which avoids nested callbacks. It returns
    /// when a read goes asynchronous (OnRead resumes it) or when ProcessData reports that the reply
    /// is complete.
    /// </summary>
    private void ReadNext()
    {
        while (true)
        {
            IAsyncResult result = reader.Reader.BeginRead(reader.Buffer, 0, reader.Buffer.Length, readCallback, this);
            if (!result.CompletedSynchronously)
            {
                return;
            }
            // bytesRead is a field so that ProcessData can see it after either the synchronous or
            // the asynchronous path.
            bytesRead = reader.Reader.EndRead(result);
            if (!ProcessData())
            {
                return;
            }
        }
    }

    /// <summary>
    /// Synchronous completions are skipped here because the ReadNext loop already ends those reads,
    /// and ending a read twice must not happen.
    /// </summary>
    private static void OnRead(IAsyncResult result)
    {
        if (result.CompletedSynchronously)
        {
            return;
        }
        Exception error = null;
        LineReadResult operation = (LineReadResult)result.AsyncState;
        try
        {
            operation.bytesRead = operation.reader.Reader.EndRead(result);
            if (operation.ProcessData())
            {
                operation.ReadNext();
            }
        }
        catch (Exception ex)
        {
            error = ex;
        }
        // Any failure in ending the read or parsing ends the whole operation with that exception
        // as its result.
        if (error != null)
        {
            operation.CompleteWithResult(error);
        }
    }

    private bool ProcessData()
    {
        // A zero-byte read means the peer closed the connection before the reply finished.
        if (bytesRead == 0)
        {
            throw new IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
        }
        int offset = 0;
        while (offset != bytesRead)
        {
            // ParseBuffer reports how many bytes from offset belong to the current parse step and
            // updates reader.State.
            int count = reader.ParseBuffer(reader.Buffer, offset, bytesRead - offset, true);
            // The first four bytes of each line are skipped rather than added to the text. If a
            // chunk ends after two of them, the next chunk skips the other two.
            if (statusLength < 4)
            {
                int skipped = Math.Min(4 - statusLength, count);
                statusLength += skipped;
                offset += skipped;
                count -= skipped;
                if (count == 0)
                {
                    continue;
                }
            }
            // Each byte is widened to one char in the same position of CharBuffer, so both buffers
            // share offsets.
            for (int i = offset; i < offset + count; i++)
            {
                reader.CharBuffer[i] = (char)reader.Buffer[i];
            }
            line.Append(reader.CharBuffer, offset, count);
            offset += count;
            // Begin means a line ended and another follows. The last two characters are dropped
            // from the text, and per-line state resets.
            if (reader.State == ParseState.Begin)
            {
                responses.Add(new SmtpResponse(reader.Code, line.ToString(0, line.Length - 2), reader.Terminator));
                line = new StringBuilder();
                statusLength = 0;
            }
            else if (reader.State == ParseState.Done)
            {
                responses.Add(new SmtpResponse(reader.Code, line.ToString(0, line.Length - 2), reader.Terminator));
                // Bytes after the final line belong to whatever comes next, so they are returned
                // to the reader for later reads.
                reader.Reader.PushBack(reader.Buffer, offset, bytesRead - offset);
                Complete();
                return false;
            }
        }
        return true;
    }
}

internal abstract partial class TransportClient : IDisposable
{
    internal string host2;
    internal int port2;
    internal string password2;
    internal string userName2;
    internal bool isBusy;
    internal string token;

    /// <summary>
    /// Constructors without a port leave port2 at 0.
    /// </summary>
    public TransportClient()
    {
        Initialize();
    }

    public TransportClient(string host)
    {
        if (host == null || host.Length == 0)
        {
            throw new ArgumentException("host");
        }
        host2 = host;
        Initialize();
    }

    public TransportClient(string host, int port)
    {
        if (host == null || host.Length == 0)
        {
            throw new ArgumentException("host");
        }
        if (port < 0 || port > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }
        host2 = host;
        port2 = port;
        Initialize();
    }

    /// <summary>
    /// Delegates with useToken false, so the password is stored as a password.
    /// </summary>
    public TransportClient(string host, string user, string password) : this(host, user, password, false)
    {
    }

    public TransportClient(string host, string user, string password, bool useToken)
    {
        if (host == null || host.Length == 0)
        {
            throw new ArgumentException("host");
        }
        host2 = host;
        userName2 = user;
        // With useToken, the password argument is stored as the token and password2 stays null.
        if (useToken)
        {
            token = password;
        }
        else
        {
            password2 = password;
        }
        Initialize();
    }

    public TransportClient(string host, int port, string user, string password) : this(host, port, user, password, false)
    {
    }

    public TransportClient(string host, int port, string user, string password, bool useToken)
    {
        if (host == null || host.Length == 0)
        {
            throw new ArgumentException("host");
        }
        if (port < 0 || port > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }
        host2 = host;
        userName2 = user;
        if (useToken)
        {
            token = password;
        }
        else
        {
            password2 = password;
        }
        port2 = port;
        Initialize();
    }

    public virtual string Host()
    {
        return host2;
    }

    /// <summary>
    /// All setters reject changes while busy, and they reject null or empty values. Host is trimmed
    /// only after the empty check, so whitespace-only input is stored as an empty string.
    /// </summary>
    public virtual void SetHost(string value)
    {
        if (IsBusy())
        {
            throw new InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Length == 0)
        {
            throw new ArgumentException("This property can not be an empty string.", "value");
        }
        host2 = value.Trim();
    }

    public virtual int Port()
    {
        return port2;
    }

    public virtual void SetPort(int value)
    {
        if (IsBusy())
        {
            throw new InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value < 0 || value > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }
        port2 = value;
    }

    public virtual string Password()
    {
        return password2;
    }

    public virtual void SetPassword(string value)
    {
        if (IsBusy())
        {
            throw new InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Length == 0)
        {
            throw new ArgumentException("This property can not be an empty string.", "value");
        }
        password2 = value;
    }

    public virtual string Token()
    {
        return token;
    }

    public virtual void SetToken(string value)
    {
        if (IsBusy())
        {
            throw new InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Length == 0)
        {
            throw new ArgumentException("This property can not be an empty string.", "value");
        }
        token = value;
    }

    public virtual string UserName()
    {
        return userName2;
    }

    public virtual void SetUserName(string value)
    {
        if (IsBusy())
        {
            throw new InvalidOperationException("Invalid operation while a message is being sent.");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (value.Length == 0)
        {
            throw new ArgumentException("This property can not be an empty string.", "value");
        }
        userName2 = value;
    }

    internal virtual bool IsBusy()
    {
        return isBusy;
    }

    internal virtual void SetBusy(bool value)
    {
        isBusy = value;
    }

    /// <summary>
    /// Throws ArgumentNullException for an empty host as well as a null one.
    /// </summary>
    internal static void ValidateHostAndPort(string host, int port)
    {
        if (host == null || host.Length == 0)
        {
            throw new ArgumentNullException("host");
        }
        if (port < 0 || port > 65535)
        {
            throw new ArgumentOutOfRangeException("port");
        }
    }

    /// <summary>
    /// disposing is true when called from Dispose and false when called from the finalizer.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
    }

    public void Dispose()
    {
        ReleaseResources(true);
        // After an explicit Dispose the finalizer is suppressed, so ReleaseResources is not run a
        // second time.
        GC.SuppressFinalize(this);
    }

    ~TransportClient()
    {
        ReleaseResources(false);
    }
}
