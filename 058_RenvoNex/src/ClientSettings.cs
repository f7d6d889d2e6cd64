using System;
using System.IO;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using RenvoNex.Outlook;
using RenvoNex.Pop3;

/// <summary>
/// Represents POP3 client.
/// </summary>
internal sealed partial class ClientSettings : SmtpHostSettings
{
    #region Constants and Fields

    private const int DefaultPort = 110;

    /// <summary>
    /// Last STAT result. GetMessageCount overwrites it, and GetMailboxSize reads it.
    /// </summary>
    private Pop3MailboxInfo status;

    private CallbackSink callbacks;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientSettings" /> class.
    /// </summary>
    public ClientSettings()
    {
        this.Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientSettings" /> class.
    /// </summary>
    /// <param name="server">POP3 server name.</param>
    public ClientSettings(string server)
        : base(server)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientSettings" /> class.
    /// </summary>
    /// <param name="server">POP3 server name.</param>
    /// <param name="port">POP3 server port.</param>
    public ClientSettings(string server, int port)
        : base(server, port)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientSettings" /> class.
    /// </summary>
    /// <param name="server">Pop server name.</param>
    /// <param name="username">User name.</param>
    /// <param name="password">Password.</param>
    public ClientSettings(string server, string username, string password)
        : base(server, username, password)
    {
        this.Init();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientSettings" /> class.
    /// </summary>
    /// <param name="server">POP3 server name.</param>
    /// <param name="port">POP3 server port.</param>
    /// <param name="username">User name.</param>
    /// <param name="password">Password.</param>
    public ClientSettings(string server, int port, string username, string password)
        : base(server, port, username, password)
    {
        this.Init();
    }

    public ClientSettings(string server, int port, string username, string password, RemoteCertificateValidationCallback validate)
        : base(server, port, username, password)
    {
        this.Init();
        this.handler.certificateValidator = validate;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Opens the mail transport.
    /// </summary>
    public void Disconnect()
    {
        this.EnsureOpen(true);
    }

    /// <summary>
    /// Opens the mail transport.
    /// </summary>
    /// <param name="secure">Connection flag passed to the transport.</param>
    public void Disconnect(bool secure)
    {
        this.EnsureOpen(secure);
    }

    /// <summary>
    /// Recover all marked messages.
    /// </summary>
    public void ResetSession()
    {
        this.ThrowIfNotConnected();
        this.handler.Reset();
    }

    internal void ResetSessionInternal()
    {
        this.ThrowIfNotConnected();
        this.handler.Reset();
    }

    /// <summary>
    /// Get count of messages in box.
    /// </summary>
    /// <returns>The messages count.</returns>
    internal int GetMessageCountInternal()
    {
        return this.GetMessageCount();
    }

    /// <summary>
    /// Get count of messages in box.
    /// </summary>
    /// <returns>The messages count.</returns>
    public int GetMessageCount()
    {
        this.ThrowIfNotConnected();
        // Refreshes the cached status so a following GetMailboxSize reports the same snapshot as
        // this count.
        this.status = this.GetStat();
        return this.status.MessageCount();
    }

    /// <summary>
    /// Closes the session, waits and then opens the transport again.
    /// </summary>
    /// <param name="milliSeconds">If greater than 0, the waiting time.</param>
    public void DisconnectAfter(int milliSeconds)
    {
        // Order matters: the session is ended before the wait, and the transport is reopened
        // afterwards with secure set to true. A value of 0 or less reopens immediately.
        this.CloseSession();

        if (milliSeconds > 0)
        {
            Thread.Sleep(milliSeconds);
        }

        this.Disconnect();
    }

    public void CommitAndClose()
    {
        this.ThrowIfNotConnected();
        // After QUIT and close, the final call opens the transport again, so this method ends with
        // an open connection.
        this.handler.Quit();
        this.handler.CloseStream();
        this.Disconnect();
    }

    public long GetMailboxSize()
    {
        // The cached STAT result is reused once present, so later deletions are not reflected
        // until GetMessageCount or GetStat refreshes it. With a cached value this method returns
        // without checking the connection.
        if (this.status == null)
        {
            this.status = this.GetStat();
        }

        return this.status.OccupiedSize();
    }

    /// <summary>
    /// Gets mails headers collection.
    /// </summary>
    /// <returns>Headers collection.</returns>
    public OutlookHeaderCollection GetOutlookHeaders(int sequmenceNumber)
    {
        OutlookHeaderCollection headers;

        // The argument is validated before the connection check, so a bad number raises
        // ArgumentOutOfRangeException even when disconnected.
        if (sequmenceNumber <= 0)
        {
            throw new ArgumentOutOfRangeException("sequmenceNumber should be greater than 0.");
        }

        try
        {
            this.ThrowIfNotConnected();
            headers = this.handler.GetMessageHeaders(sequmenceNumber, 1).GetContacts();
        }
        catch (InvalidStateException)
        {
            throw;
        }

        return headers;
    }

    public string GetMessageText(int sequmenceNumber)
    {
        if (sequmenceNumber <= 0)
        {
            throw new ArgumentOutOfRangeException("sequmenceNumber");
        }

        this.ThrowIfNotConnected();
        return this.handler.GetMessageHeaders(sequmenceNumber, 0).GetSession();
    }

    public void Synchronize()
    {
        this.ThrowIfNotConnected();
        this.handler.Noop();
    }

    public void Noop()
    {
        this.ThrowIfNotConnected();
        this.handler.Reset();
    }

    /// <summary>
    /// Logs in to the POP3 server if not yet authenticated.
    /// </summary>
    public void Connect()
    {
        this.ThrowIfNotConnected();

        if (!this.handler.IsLoggedIn())
        {
            // Credentials are cleared whenever UserName or Password changes. They are rebuilt here
            // from the current values before login, and the stream is given the handler's settings
            // so it uses the same configuration.
            if (this.handler.Transport == null)
            {
                this.Init();
                this.handler.GetStream().proxy = this.handler.Transport;
            }

            this.handler.ResumeSession();
        }
    }

    public void SendCommand(ConnectOptions options)
    {
        this.ThrowIfNotConnected();

        if (!this.handler.IsLoggedIn())
        {
            if (this.handler.Transport == null)
            {
                this.Init();
                this.handler.GetStream().proxy = this.handler.Transport;
            }

            this.handler.Authenticate(options);
        }
    }

    public void Quit()
    {
        try
        {
            // Any non-POP3 failure is wrapped in Pop3Exception, so callers handle a single
            // exception type.
            try
            {
                this.ThrowIfNotConnected();
                this.handler.Quit();
            }
            catch (Pop3Exception)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Pop3Exception(ex.Message, ex);
            }
        }
        finally
        {
            // Runs even when the connection check or QUIT throws, so the transport is always
            // closed.
            this.handler.CloseStream();
        }
    }

    internal override void InitializeClient()
    {
        this.handler = new Pop3ClientAdapter(this);

        if (!string.IsNullOrEmpty(this.host))
        {
            this.host = this.host.Trim();
        }

        // A port left at 0 means none was given, so the default is used.
        if (this.port == 0)
        {
            this.port = ClientSettings.DefaultPort;
        }
    }

    /// <summary>
    /// Get mailbox status information.
    /// </summary>
    /// <returns>Status information.</returns>
    public Pop3MailboxInfo GetStat()
    {
        this.ThrowIfNotConnected();

        long count;
        long size;
        ImapStatusResponse result = this.handler.GetStatus(out count, out size);

        // A non-OK STAT reply becomes a Pop3Exception carrying the reply tag and text.
        if (!result.IsOk())
        {
            throw new Pop3Exception(string.Format("{0} failed:{1}", (object)result.Tag(), (object)result.Response()));
        }

        return new Pop3MailboxInfo((int)count, size);
    }

    /// <summary>
    /// Get information about messages in box.
    /// </summary>
    /// <returns>Information collection.</returns>
    public Pop3MessageInfoCollection ListMessages()
    {
        this.ThrowIfNotConnected();
        return this.handler.GetMessageInfos(ConnectionOptions.All);
    }

    public Pop3MessageInfoCollection SearchMessages(string query)
    {
        // A null query is rejected before the connection is checked.
        if (query == null)
        {
            throw new ArgumentNullException("query");
        }

        this.ThrowIfNotConnected();
        return this.handler.Search(new SearchQuery(query));
    }

    /// <summary>
    /// List the messages of the given list type.
    /// </summary>
    /// <param name="listType">List command type.</param>
    /// <returns>Messages collection.</returns>
    public Pop3MessageInfoCollection SearchMessages(ConnectionOptions listType)
    {
        this.ThrowIfNotConnected();
        return this.handler.GetMessageInfos(listType);
    }

    /// <summary>
    /// Receive a particular message by specific sequence number.
    /// </summary>
    /// <param name="sequenceNumber">Sequence number.</param>
    /// <returns>The message.</returns>
    public Pop3Message GetMessageInfo(int sequenceNumber)
    {
        this.ThrowIfNotConnected();
        // No range check is made here, and the number is sent as its decimal string.
        return this.handler.GetMessageInfo(sequenceNumber.ToString(), ConnectionOptions.All);
    }

    /// <summary>
    /// Receive a particular message by specific sequence number.
    /// </summary>
    /// <param name="sequenceNumber">Sequence number.</param>
    /// <param name="listType">Command list type.</param>
    /// <returns>The message.</returns>
    public Pop3Message GetMessageInfo(int sequenceNumber, ConnectionOptions listType)
    {
        this.ThrowIfNotConnected();
        return this.handler.GetMessageInfo(sequenceNumber.ToString(), listType);
    }

    public long GetMessageSize(int sequenceNumber)
    {
        this.ThrowIfNotConnected();
        // No range check is made here. The size comes from the message returned for this number.
        Pop3Message msg = this.handler.GetMessageSize(sequenceNumber);
        return ((IPop3MessageInfo)msg).Size;
    }

    public MailMessage2 RetrieveMessage(int sequenceNumber)
    {
        if (sequenceNumber < 1)
        {
            throw new ArgumentOutOfRangeException("sequenceNumber");
        }

        this.ThrowIfNotConnected();
        return this.handler.GetMessage(sequenceNumber);
    }

    /// <summary>
    /// Gets message specified by sequence number, and save in output stream.
    /// </summary>
    /// <param name="sequenceNumber">Sequence number.</param>
    /// <param name="output">Destination stream.</param>
    public void SaveMessage(int sequenceNumber, Stream output)
    {
        if (sequenceNumber <= 0)
        {
            throw new ArgumentOutOfRangeException("sequenceNumber");
        }

        if (output == null)
        {
            throw new ArgumentNullException("output");
        }

        this.ThrowIfNotConnected();
        Stream msg = this.handler.GetMessageStream(sequenceNumber);
        StreamCopier2.CopyStream(msg, output);
    }

    /// <summary>
    /// Gets message specified by sequence number, and save in file.
    /// </summary>
    /// <param name="sequenceNumber">Sequence number.</param>
    /// <param name="fileName">Destination file.</param>
    public void SaveMessageToFile(int sequenceNumber, string fileName)
    {
        if (sequenceNumber <= 0)
        {
            throw new ArgumentOutOfRangeException("sequenceNumber");
        }

        // Arguments are checked, and the message stream is obtained, before File.Create runs. An
        // existing file is therefore overwritten only once retrieval has started.
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException("fileName");
        }

        this.ThrowIfNotConnected();
        Stream msg = this.handler.GetMessageStream(sequenceNumber);
        // File.Create truncates an existing file with this name.
        using (Stream output = File.Create(fileName))
        {
            StreamCopier2.CopyStream(msg, output);
        }
    }

    /// <summary>
    /// Delete message from the POP3 server.
    /// </summary>
    public void DeleteMessage(int sequenceNumber)
    {
        if (sequenceNumber <= 0)
        {
            throw new ArgumentOutOfRangeException("sequmenceNumber");
        }

        this.ThrowIfNotConnected();
        this.handler.DeleteMessage(sequenceNumber);
    }

    public void DeleteAllMessages()
    {
        // Messages are deleted by sequence number from 1 to the count taken once before the loop.
        // For example, a count of 3 issues deletes for 1, 2 and 3, and a count of 0 deletes
        // nothing.
        int count = this.GetMessageCount();

        for (int i = 0; i < count; i++)
        {
            this.DeleteMessage(i + 1);
        }
    }

    /// <summary>
    /// Closes session and close mail transport.
    /// </summary>
    public void CloseSession()
    {
        try
        {
            // QUIT is sent only on a live connection, so calling this on a closed client does
            // nothing. Only Pop3Exception is swallowed; other exceptions still propagate.
            if (this.handler.IsStreamReady())
            {
                this.handler.Quit();
                this.handler.CloseStream();
            }
        }
        catch (Pop3Exception)
        {
        }
    }

    protected override void Dispose11(bool disposing)
    {
        // The session is closed before the base class disposes, while the handler is still usable.
        this.CloseSession();
        base.Dispose11(disposing);
    }

    #endregion

    #region Properties

    public override string Host
    {
        get
        {
            return this.host;
        }

        set
        {
            if (this.IsSending())
            {
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The length check runs before trimming, so a value made only of spaces is stored as
            // an empty string.
            if (value.Length == 0)
            {
                throw new ArgumentException("This property can not be an empty string.", "value");
            }

            this.host = value.Trim();
        }
    }

    public override int Port
    {
        get
        {
            return this.port;
        }

        set
        {
            if (this.IsSending())
            {
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            }

            // 0 is accepted here. InitializeClient replaces a port of 0 with DefaultPort.
            if (value < 0 || value > 65535)
            {
                throw new ArgumentOutOfRangeException("port");
            }

            this.port = value;
        }
    }

    public override string UserName
    {
        get
        {
            return this.username;
        }

        set
        {
            if (this.IsSending())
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

            this.username = value;
            // Dropping the credentials forces Connect or EnsureOpen to rebuild them from the new
            // name.
            this.handler.Transport = null;
        }
    }

    public override string Password
    {
        get
        {
            return this.password;
        }

        set
        {
            if (this.IsSending())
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

            this.password = value;
            // Dropping the credentials forces Connect or EnsureOpen to rebuild them from the new
            // password.
            this.handler.Transport = null;
        }
    }

    /// <summary>
    /// Replacing the credential provider is rejected while a message is being sent. The same guard
    /// applies to the other setters.
    /// </summary>
    internal ICredentialProvider Transport
    {
        get
        {
            return this.handler.Transport;
        }

        set
        {
            if (this.IsSending())
            {
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            }

            this.handler.Transport = value;
        }
    }

    public int ReceiveTimeout
    {
        get
        {
            return this.handler.GetTimeoutMilliseconds();
        }

        set
        {
            if (this.IsSending())
            {
                throw new InvalidOperationException("Invalid operation while a message is being sent.");
            }

            // 0 is accepted, and negative values are rejected.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            this.handler.SetTimeoutMilliseconds(value);
        }
    }

    public bool UseSsl
    {
        get
        {
            return this.handler.UseSsl;
        }

        set
        {
            this.handler.UseSsl = value;
        }
    }

    public CallbackSink Callbacks
    {
        get
        {
            return this.callbacks;
        }
    }

    public Direction Connection
    {
        get
        {
            return this.handler.GetProxy();
        }

        set
        {
            this.handler.SetProxy(value);
        }
    }

    private X509CertificateCollection ClientCertificates
    {
        get
        {
            return this.handler.GetClientCertificates();
        }
    }

    #endregion

    #region Private Methods

    private void Init()
    {
        // Credentials are created only when both values are set. Otherwise they stay as they were,
        // which may be null.
        if (this.password != null && this.username != null)
        {
            this.handler.Transport = new LoginCredential(this.username, this.password);
        }
    }

    private void ThrowIfNotConnected()
    {
        if (!this.handler.IsStreamReady())
        {
            throw new InvalidOperationException("No connection.");
        }
    }

    /// <summary>
    /// Safe to call repeatedly: an open connection is left untouched.
    /// </summary>
    private void EnsureOpen(bool secure)
    {
        if (!this.handler.IsStreamReady())
        {
            if (this.handler.Transport == null && this.password != null)
            {
                this.handler.Transport = new LoginCredential(this.username, this.password);
            }

            this.handler.Connect(this.host, this.port, secure);
        }
    }

    #endregion

    #region Async Methods

    public IAsyncResult BeginResetSession(AsyncCallback callback, object asyncState)
    {
        // Runs on a thread-pool thread. The handler is not synchronized here, so overlapping calls
        // on one client share the same connection.
        ResetHandler d = new ResetHandler(this.ResetSessionInternal);
        return d.BeginInvoke(callback, asyncState);
    }

    public void EndResetSession(IAsyncResult result)
    {
        // Each End method accepts only the IAsyncResult returned by its own Begin method. Delegate
        // BeginInvoke returns an AsyncResult, and the cast to the matching delegate type fails for
        // any other result. Exceptions thrown on the worker thread are rethrown by EndInvoke.
        ResetHandler d = (ResetHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    public IAsyncResult BeginClose(AsyncCallback callback, object asyncState)
    {
        // Close is an alias for the async open with secure set to true, so EndClose also completes
        // a BeginDisconnect call.
        return this.BeginDisconnect(true, callback, asyncState);
    }

    public void EndClose(IAsyncResult result)
    {
        DisconnectHandler d = (DisconnectHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    public IAsyncResult BeginDisconnect(bool secure, AsyncCallback callback, object asyncState)
    {
        // The delegate signature selects the Disconnect(bool) overload.
        DisconnectHandler d = new DisconnectHandler(this.Disconnect);
        return d.BeginInvoke(secure, callback, asyncState);
    }

    public IAsyncResult BeginDeleteMessage(int sequenceNumber, AsyncCallback callback, object asyncState)
    {
        DeleteMessageHandler d = new DeleteMessageHandler(this.DeleteMessage);
        return d.BeginInvoke(sequenceNumber, callback, asyncState);
    }

    public void EndDeleteMessage(IAsyncResult result)
    {
        DeleteMessageHandler d = (DeleteMessageHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    public IAsyncResult BeginCloseSession(AsyncCallback callback, object asyncState)
    {
        CloseSessionHandler d = new CloseSessionHandler(this.CloseSession);
        return d.BeginInvoke(callback, asyncState);
    }

    public void EndCloseSession(IAsyncResult result)
    {
        CloseSessionHandler d = (CloseSessionHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    public IAsyncResult BeginRetrieveMessage(int sequenceNumber, AsyncCallback callback, object asyncState)
    {
        RetrieveMessageHandler d = new RetrieveMessageHandler(this.RetrieveMessage);
        return d.BeginInvoke(sequenceNumber, callback, asyncState);
    }

    public MailMessage2 EndRetrieveMessage(IAsyncResult result)
    {
        RetrieveMessageHandler d = (RetrieveMessageHandler)((AsyncResult)result).AsyncDelegate;
        return d.EndInvoke(result);
    }

    public IAsyncResult BeginGetMailboxSize(AsyncCallback callback, object asyncState)
    {
        MailboxSizeHandler d = new MailboxSizeHandler(this.GetMailboxSize);
        return d.BeginInvoke(callback, asyncState);
    }

    public long EndGetMailboxSize(IAsyncResult result)
    {
        MailboxSizeHandler d = (MailboxSizeHandler)((AsyncResult)result).AsyncDelegate;
        return d.EndInvoke(result);
    }

    /// <summary>
    /// Beginning to count messages of POP3 server.
    /// </summary>
    /// <param name="callback">Status callback.</param>
    /// <param name="asyncState">Async state object.</param>
    /// <returns>The async result.</returns>
    public IAsyncResult BeginGetMessageCount(AsyncCallback callback, object asyncState)
    {
        MessageCountHandler d = new MessageCountHandler(this.GetMessageCount);
        return d.BeginInvoke(callback, asyncState);
    }

    /// <summary>
    /// Ending the counting of messages in POP3 server.
    /// </summary>
    /// <param name="result">The async result.</param>
    /// <returns>The messages count.</returns>
    public int EndGetMessageCount(IAsyncResult result)
    {
        MessageCountHandler d = (MessageCountHandler)((AsyncResult)result).AsyncDelegate;
        return d.EndInvoke(result);
    }

    public IAsyncResult BeginGetMessageInfo(int sequenceNumber, AsyncCallback callback, object asyncState)
    {
        MessageInfoHandler d = new MessageInfoHandler(this.GetMessageInfo);
        return d.BeginInvoke(sequenceNumber, callback, asyncState);
    }

    public Pop3Message EndGetMessageInfo(IAsyncResult result)
    {
        MessageInfoHandler d = (MessageInfoHandler)((AsyncResult)result).AsyncDelegate;
        return d.EndInvoke(result);
    }

    public IAsyncResult BeginListMessages(AsyncCallback callback, object asyncState)
    {
        ListMessagesHandler d = new ListMessagesHandler(this.ListMessages);
        return d.BeginInvoke(callback, asyncState);
    }

    public Pop3MessageInfoCollection EndListMessages(IAsyncResult result)
    {
        ListMessagesHandler d = (ListMessagesHandler)((AsyncResult)result).AsyncDelegate;
        return d.EndInvoke(result);
    }

    public IAsyncResult BeginConnect(AsyncCallback callback, object asyncState)
    {
        ConnectHandler d = new ConnectHandler(this.Connect);
        return d.BeginInvoke(callback, asyncState);
    }

    public void EndConnect(IAsyncResult result)
    {
        ConnectHandler d = (ConnectHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    public IAsyncResult BeginSaveMessage(int sequenceNumber, Stream output, AsyncCallback callback, object asyncState)
    {
        SaveMessageHandler d = new SaveMessageHandler(this.SaveMessage);
        return d.BeginInvoke(sequenceNumber, output, callback, asyncState);
    }

    public void EndSaveMessage(IAsyncResult result)
    {
        SaveMessageHandler d = (SaveMessageHandler)((AsyncResult)result).AsyncDelegate;
        d.EndInvoke(result);
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Each delegate mirrors one public method's signature, so BeginInvoke and EndInvoke carry its
    /// arguments and return type.
    /// </summary>
    private delegate MailMessage2 RetrieveMessageHandler(int sequenceNumber);

    private delegate void SaveMessageHandler(int sequenceNumber, Stream output);

    private delegate void DisconnectHandler(bool secure);

    private delegate void DeleteMessageHandler(int sequenceNumber);

    private delegate long MailboxSizeHandler();

    private delegate void ResetHandler();

    private delegate Pop3Message MessageInfoHandler(int sequenceNumber);

    private delegate int MessageCountHandler();

    private delegate void CloseSessionHandler();

    private delegate Pop3MessageInfoCollection ListMessagesHandler();

    private delegate void ConnectHandler();

    #endregion
}
