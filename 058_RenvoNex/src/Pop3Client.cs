/*
 * A POP3 mail client that passes each operation to a session object held in the base class field
 * `connection`. Most public members first call EnsureConnected, which throws when the session is
 * not open, and then make one call on the session. Login credentials are built as a
 * MatchableCredential from password and userName. The UserName and Password setters clear them, so
 * they are rebuilt later. The field msg caches the last mailbox statistics. The Begin/End pairs
 * run the synchronous methods through delegate BeginInvoke/EndInvoke.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

internal sealed partial class Pop3Client : TransportClient
{
	/// <summary>
	/// Used by Initialize whenever port is still 0; 110 is the standard POP3 port.
	/// </summary>
	private const int DefaultPort = 110;

	/// <summary>
	/// Set by OnTimeout before it aborts, so a second timeout call does nothing.
	/// </summary>
	private bool m_isDisposed;

	/// <summary>
	/// Null until statistics are first read. GetMessageCount overwrites it on every call, while
	/// GetMailboxSize reads the server only when it is null, so a later size can come from an
	/// earlier read.
	/// </summary>
	private MailboxStat msg;

	/// <summary>
	/// Only exposed through the read-only Options property.
	/// </summary>
	private Pop3Options options;

	public Pop3Client()
	{
		InitializeComponents();
	}

	/// <summary>
	/// These two constructors build no credentials; ConnectCore builds them at connect time if a
	/// password is set by then.
	/// </summary>
	public Pop3Client(string serverAddress)
		: base(serverAddress)
	{
	}

	public Pop3Client(string serverAddress, int port)
		: base(serverAddress, port)
	{
	}

	/// <summary>
	/// Credentials are created only when both password and user name reached the base class as
	/// non-null.
	/// </summary>
	public Pop3Client(string serverAddress, string mailAddress, string password)
		: base(serverAddress, mailAddress, password)
	{
		InitializeDefaultValues();
	}

	public Pop3Client(string serverAddress, int port, string mailAddress, string password)
		: base(serverAddress, port, mailAddress, password)
	{
		InitializeDefaultValues();
	}

	public Pop3Client(string serverAddress, int port, string mailAddress, string password, RemoteCertificateValidationCallback certificateValidationCallback)
		: base(serverAddress, port, mailAddress, password)
	{
		InitializeDefaultValues();
		// Set after the credentials, on the same session that InitializeDefaultValues wrote to.
		connection.remoteCertificateValidation = certificateValidationCallback;
	}

	private void InitializeDefaultValues()
	{
		// If either value is null, any existing Credentials are left unchanged.
		if (password != null && userName != null)
		{
			connection.Credentials = new MatchableCredential(password, userName);
		}
	}

	public void Connect()
	{
		ConnectCore(true);
	}

	public void Connect(bool isSSL)
	{
		ConnectCore(isSSL);
	}

	/// <summary>
	/// Precondition shared by nearly every operation: the session must report IsOpen, otherwise
	/// InvalidOperationException.
	/// </summary>
	private void EnsureConnected()
	{
		if (!connection.IsOpen)
		{
			throw new InvalidOperationException("No connection.");
		}
	}

	public void Quit()
	{
		EnsureConnected();
		connection.GetMessageCount();
	}

	internal void QuitInternal()
	{
		EnsureConnected();
		connection.GetMessageCount();
	}

	internal int GetMessageCountCore()
	{
		return GetMessageCount();
	}

	/// <summary>
	/// Refreshes the cached msg on every call, so a later GetMailboxSize returns the total from
	/// this same read.
	/// </summary>
	public int GetMessageCount()
	{
		EnsureConnected();
		msg = ReadMailboxStat();
		return msg.MsgCount;
	}

	/// <summary>
	/// Close swallows Pop3Exception, so the reconnect still runs after a failed logout. A value of
	/// 0 or less reconnects at once. Connect() reconnects with SSL on, whatever mode was used
	/// before.
	/// </summary>
	public void DisconnectAfter(int milliseconds)
	{
		Close();
		if (milliseconds > 0)
		{
			Thread.Sleep(milliseconds);
		}
		Connect();
	}

	public void Reset()
	{
		EnsureConnected();
		connection.GetStatus();
		connection.Disconnect();
		Connect();
	}

	/// <summary>
	/// With msg cached, the result comes from the last statistics read and the connection is not
	/// checked. Only when msg is null does ReadMailboxStat run, and that requires an open session.
	/// </summary>
	public long GetMailboxSize()
	{
		if (msg == null)
		{
			msg = ReadMailboxStat();
		}
		return msg.TotalSize;
	}

	public RenvoNex.Outlook.OutlookHeaderCollection GetMessageHeaders(int sequenceNumber)
	{
		// Sequence numbers start at 1; zero and negatives are rejected before the connection is
		// checked.
		if (sequenceNumber <= 0)
		{
			throw new ArgumentOutOfRangeException("sequmenceNumber should be greater than 0.");
		}
		try
		{
			EnsureConnected();
			// The 1 is passed straight to GetTop and only the OutlookHeaders of its result are
			// returned. A MimeParserException is rethrown unchanged by the catch below.
			return connection.GetTop(sequenceNumber, 1).OutlookHeaders;
		}
		catch (MimeParserException)
		{
			throw;
		}
	}

	public string GetMessageUid(int sequenceNumber)
	{
		if (sequenceNumber <= 0)
		{
			throw new ArgumentOutOfRangeException("sequmenceNumber");
		}
		EnsureConnected();
		return connection.GetMessageByNumber(sequenceNumber).UniqueId;
	}

	public void DeleteMessages()
	{
		EnsureConnected();
		connection.GetSizes();
	}

	public void Flush()
	{
		EnsureConnected();
		connection.GetMessageCount();
	}

	public void OpenSession()
	{
		EnsureConnected();
		if (!connection.IsConnected)
		{
			// The UserName and Password setters leave Credentials null. The rebuild succeeds only
			// when both values are non-null; otherwise Credentials stay null when Context is
			// copied to Channel.
			if (connection.Credentials == null)
			{
				InitializeDefaultValues();
				connection.Channel.Context = connection.Context;
			}
			connection.Close();
		}
	}

	public void SendMessage(AuthOption option)
	{
		EnsureConnected();
		if (!connection.IsConnected)
		{
			// Same credential rebuild as in OpenSession, done before the option is written to the
			// session.
			if (connection.Credentials == null)
			{
				InitializeDefaultValues();
				connection.Channel.Context = connection.Context;
			}
			connection.WriteCommand(option);
		}
	}

	public void CheckConnection()
	{
		// A Pop3Exception passes through as is, and any other exception is wrapped in a
		// Pop3Exception with the same message. The finally block disconnects in every case,
		// including success and a failed EnsureConnected, so the session is always left
		// disconnected afterwards.
		try
		{
			EnsureConnected();
			_ = connection.GetStatus().IsOk;
		}
		catch (Pop3Exception)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new Pop3Exception(ex.Message, ex);
		}
		finally
		{
			connection.Disconnect();
		}
	}

	/// <summary>
	/// Replaces the session with a new PopClientSession, trims surrounding spaces from the host,
	/// and turns a port of 0 into DefaultPort. For example, port 0 becomes 110 and a port of 995 is
	/// kept.
	/// </summary>
	internal override void Initialize()
	{
		connection = new PopClientSession(this);
		if (!string.IsNullOrEmpty(host))
		{
			host = host.Trim();
		}
		if (port == 0)
		{
			port = DefaultPort;
		}
	}

	public override string Host
	{
		get
		{
			return host;
		}
		// Every setter here refuses changes while IsBusy. Null and empty are checked before
		// trimming.
		set
		{
			if (IsBusy)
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
			host = value.Trim();
		}
	}

	public override int Port
	{
		get
		{
			return port;
		}
		// Accepts 0 through 65535. A 0 stored here is replaced by DefaultPort only when Initialize
		// runs.
		set
		{
			if (IsBusy)
			{
				throw new InvalidOperationException("Invalid operation while a message is being sent.");
			}
			if (value < 0 || value > 65535)
			{
				throw new ArgumentOutOfRangeException("port");
			}
			port = value;
		}
	}

	public override string UserName
	{
		get
		{
			return userName;
		}
		set
		{
			if (IsBusy)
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
			userName = value;
			// Clearing the credentials makes ConnectCore or InitializeDefaultValues rebuild them
			// from the new user name.
			connection.Credentials = null;
		}
	}

	public override string Password
	{
		get
		{
			return password;
		}
		set
		{
			if (IsBusy)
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
			password = value;
			// Same as for UserName: the next credential rebuild uses the new password.
			connection.Credentials = null;
		}
	}

	internal CommandContext Credentials
	{
		get
		{
			return connection.Credentials;
		}
		// Replaces the credentials directly, bypassing the rebuild from userName and password.
		set
		{
			if (IsBusy)
			{
				throw new InvalidOperationException("Invalid operation while a message is being sent.");
			}
			connection.Credentials = value;
		}
	}

	public int Timeout
	{
		get
		{
			return connection.Timeout;
		}
		set
		{
			if (IsBusy)
			{
				throw new InvalidOperationException("Invalid operation while a message is being sent.");
			}
			// Zero is accepted; only negative values are rejected.
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			connection.Timeout = value;
		}
	}

	public bool IsSecure
	{
		get
		{
			return connection.IsSecure;
		}
		// Unlike the other setters, this one does no IsBusy check.
		set
		{
			connection.IsSecure = value;
		}
	}

	public Pop3Options Options
	{
		get
		{
			return options;
		}
	}

	/// <summary>
	/// Reads and writes the session's Mailbox member.
	/// </summary>
	public AuthStep Logger
	{
		get
		{
			return connection.Mailbox;
		}
		set
		{
			connection.Mailbox = value;
		}
	}

	private X509CertificateCollection ClientCertificates
	{
		get
		{
			return connection.ClientCertificates;
		}
	}

	/// <summary>
	/// Its (object state) signature fits a timer callback. The flag guarantees AbortConnection runs
	/// at most once per client.
	/// </summary>
	private void OnTimeout(object state)
	{
		if (!m_isDisposed)
		{
			m_isDisposed = true;
			AbortConnection();
		}
	}

	private void ConnectCore(bool isSSL)
	{
		// An already open session returns early, so isSSL is ignored and the existing mode is
		// kept.
		if (connection.IsOpen)
		{
			return;
		}
		// Only a null Credentials is rebuilt, and only when a password exists; userName may still
		// be null here.
		if (connection.Credentials == null && password != null)
		{
			connection.Credentials = new MatchableCredential(password, userName);
		}
		connection.Open(host, port, isSSL);
	}

	public MailboxStat ReadMailboxStat()
	{
		EnsureConnected();
		long totalSize;
		long messageCount;
		// Both counts come back as out parameters beside the response that says whether the
		// command succeeded.
		CommandResponse response = connection.GetStatistics(out totalSize, out messageCount);
		if (response.IsOk)
		{
			// The long message count is cast to int for MailboxStat.
			return new MailboxStat((int)messageCount, totalSize);
		}
		// The message joins the response tag and text, e.g. tag STAT with text "error" gives "STAT
		// failed:error".
		throw new Pop3Exception(string.Format("{0} failed:{1}", response.Tag, response.ResponseText));
	}

	public RenvoNex.Pop3.Pop3MessageInfoCollection ListMessages()
	{
		EnsureConnected();
		return connection.GetMessages(MessageFetchOptions.All);
	}

	/// <summary>
	/// A null query is rejected before the connection is checked; an empty string is passed through
	/// to QueryFilter.
	/// </summary>
	public RenvoNex.Pop3.Pop3MessageInfoCollection SearchMessages(string query)
	{
		if (query == null)
		{
			throw new ArgumentNullException("query");
		}
		EnsureConnected();
		return connection.FilterMessages(new QueryFilter(query));
	}

	public RenvoNex.Pop3.Pop3MessageInfoCollection ListMessages(MessageFetchOptions fetchOptions)
	{
		EnsureConnected();
		return connection.GetMessages(fetchOptions);
	}

	public MessageInfo GetMessageInfo(int sequenceNumber)
	{
		EnsureConnected();
		// The number is sent to the session as its decimal string, e.g. 5 becomes "5".
		return connection.GetMessage(sequenceNumber.ToString(), MessageFetchOptions.All);
	}

	public MessageInfo GetMessageInfo(int sequenceNumber, MessageFetchOptions fetchOptions)
	{
		EnsureConnected();
		return connection.GetMessage(sequenceNumber.ToString(), fetchOptions);
	}

	/// <summary>
	/// The size comes from the MessageInfo the session returns for the number given as a string.
	/// </summary>
	public long GetMessageSize(int sequenceNumber)
	{
		EnsureConnected();
		MessageInfo messageInfo = connection.GetMessageById(sequenceNumber.ToString());
		return messageInfo.Size;
	}

	public MailMessage2 RetrieveMessage(int sequenceNumber)
	{
		// Same range as the other sequence-number checks: 1 and above.
		if (sequenceNumber < 1)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		EnsureConnected();
		return connection.GetMessageHeader(sequenceNumber);
	}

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
		EnsureConnected();
		// The message stream is fetched only after both arguments and the connection have been
		// checked.
		Stream source = connection.GetMessageStream(sequenceNumber);
		MessageWriter3.CopyStream(source, output);
	}

	public void SaveMessageToFile(int sequenceNumber, string fileName)
	{
		if (sequenceNumber <= 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		// A null or empty file name is rejected with ArgumentNullException in both cases.
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException("fileName");
		}
		EnsureConnected();
		Stream source = connection.GetMessageStream(sequenceNumber);
		// File.Create creates the file or truncates an existing one, and the using block closes it
		// even if copying fails.
		using (FileStream fileStream = File.Create(fileName))
		{
			MessageWriter3.CopyStream(source, fileStream);
		}
	}

	/// <summary>
	/// Every exception from Abort is discarded, so the call never throws out of OnTimeout.
	/// </summary>
	private void AbortConnection()
	{
		try
		{
			connection.Abort();
		}
		catch
		{
		}
	}

	public void DeleteMessage(int sequenceNumber)
	{
		if (sequenceNumber <= 0)
		{
			throw new ArgumentOutOfRangeException("sequmenceNumber");
		}
		EnsureConnected();
		connection.GetMessageSize(sequenceNumber);
	}

	public void DeleteAllMessages()
	{
		// The count is read once before the loop, and messages are passed by number from 1 up to
		// that count, e.g. a count of 3 gives 1, 2, 3. An empty mailbox runs no iteration. Each
		// call goes through DeleteMessage's own checks.
		int messageCount = GetMessageCount();
		int num = 0;
		while (num < messageCount)
		{
			DeleteMessage(num + 1);
			num++;
		}
	}

	/// <summary>
	/// A closed session makes this a no-op. A Pop3Exception during the status call or disconnect is
	/// discarded; any other exception propagates.
	/// </summary>
	public void Close()
	{
		try
		{
			if (connection.IsOpen)
			{
				connection.GetStatus();
				connection.Disconnect();
			}
		}
		catch (Pop3Exception)
		{
		}
	}

	/// <summary>
	/// Closes the session before the base class releases its resources.
	/// </summary>
	protected override void Dispose9(bool disposing)
	{
		Close();
		base.ReleaseResources(disposing);
	}

	public IAsyncResult BeginQuit(AsyncCallback callback, object asyncState)
	{
		// Runs QuitInternal rather than Quit on the delegate's thread.
		QuitDelegate quitDelegate = QuitInternal;
		return quitDelegate.BeginInvoke(callback, asyncState);
	}

	public void EndQuit(IAsyncResult asyncResult)
	{
		// Every End method casts to AsyncResult and reads its AsyncDelegate, so it accepts only
		// the IAsyncResult from its matching Begin method; anything else fails the cast.
		QuitDelegate quitDelegate = (QuitDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		quitDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginConnect(AsyncCallback callback, object asyncState)
	{
		// Defaults to SSL on, matching the parameterless Connect.
		return BeginConnect(isSSL: true, callback, asyncState);
	}

	public void EndConnect(IAsyncResult asyncResult)
	{
		ConnectDelegate connectDelegate = (ConnectDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		connectDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginConnect(bool isSSL, AsyncCallback callback, object asyncState)
	{
		// Binds the Connect(bool) overload, which goes through ConnectCore and skips already open
		// sessions.
		ConnectDelegate connectDelegate = Connect;
		return connectDelegate.BeginInvoke(isSSL, callback, asyncState);
	}

	public IAsyncResult BeginDeleteMessage(int sequenceNumber, AsyncCallback callback, object asyncState)
	{
		DeleteMessageDelegate deleteMessageDelegate = DeleteMessage;
		return deleteMessageDelegate.BeginInvoke(sequenceNumber, callback, asyncState);
	}

	public void EndDeleteMessage(IAsyncResult asyncResult)
	{
		DeleteMessageDelegate deleteMessageDelegate = (DeleteMessageDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		deleteMessageDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginClose(AsyncCallback callback, object asyncState)
	{
		CloseDelegate closeDelegate = Close;
		return closeDelegate.BeginInvoke(callback, asyncState);
	}

	public void EndClose(IAsyncResult asyncResult)
	{
		CloseDelegate closeDelegate = (CloseDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		closeDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginRetrieveMessage(int sequenceNumber, AsyncCallback callback, object asyncState)
	{
		RetrieveMessageDelegate retrieveMessageDelegate = RetrieveMessage;
		return retrieveMessageDelegate.BeginInvoke(sequenceNumber, callback, asyncState);
	}

	public MailMessage2 EndRetrieveMessage(IAsyncResult asyncResult)
	{
		RetrieveMessageDelegate retrieveMessageDelegate = (RetrieveMessageDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		return retrieveMessageDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginGetMailboxSize(AsyncCallback callback, object asyncState)
	{
		// The asynchronous size has the same cache behaviour as GetMailboxSize.
		GetMailboxSizeDelegate getMailboxSizeDelegate = GetMailboxSize;
		return getMailboxSizeDelegate.BeginInvoke(callback, asyncState);
	}

	public long EndGetMailboxSize(IAsyncResult asyncResult)
	{
		GetMailboxSizeDelegate getMailboxSizeDelegate = (GetMailboxSizeDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		return getMailboxSizeDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginGetMessageCount(AsyncCallback callback, object asyncState)
	{
		GetMessageCountDelegate getMessageCountDelegate = GetMessageCount;
		return getMessageCountDelegate.BeginInvoke(callback, asyncState);
	}

	public int EndGetMessageCount(IAsyncResult asyncResult)
	{
		GetMessageCountDelegate getMessageCountDelegate = (GetMessageCountDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		return getMessageCountDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginGetMessageInfo(int sequenceNumber, AsyncCallback callback, object asyncState)
	{
		// Binds the overload that takes only a sequence number and uses MessageFetchOptions.All.
		GetMessageInfoDelegate getMessageInfoDelegate = GetMessageInfo;
		return getMessageInfoDelegate.BeginInvoke(sequenceNumber, callback, asyncState);
	}

	public MessageInfo EndGetMessageInfo(IAsyncResult asyncResult)
	{
		GetMessageInfoDelegate getMessageInfoDelegate = (GetMessageInfoDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		return getMessageInfoDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginListMessages(AsyncCallback callback, object asyncState)
	{
		// Binds the overload without parameters, which fetches with MessageFetchOptions.All.
		ListMessagesDelegate listMessagesDelegate = ListMessages;
		return listMessagesDelegate.BeginInvoke(callback, asyncState);
	}

	public RenvoNex.Pop3.Pop3MessageInfoCollection EndListMessages(IAsyncResult asyncResult)
	{
		ListMessagesDelegate listMessagesDelegate = (ListMessagesDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		return listMessagesDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginOpenSession(AsyncCallback callback, object asyncState)
	{
		OpenSessionDelegate openSessionDelegate = OpenSession;
		return openSessionDelegate.BeginInvoke(callback, asyncState);
	}

	public void EndOpenSession(IAsyncResult asyncResult)
	{
		OpenSessionDelegate openSessionDelegate = (OpenSessionDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		openSessionDelegate.EndInvoke(asyncResult);
	}

	public IAsyncResult BeginSaveMessage(int sequenceNumber, Stream output, AsyncCallback callback, object asyncState)
	{
		// Invokes SaveMessage, so its argument checks raise only when EndSaveMessage is called.
		SaveMessageDelegate saveMessageDelegate = SaveMessage;
		return saveMessageDelegate.BeginInvoke(sequenceNumber, output, callback, asyncState);
	}

	public void EndSaveMessage(IAsyncResult asyncResult)
	{
		SaveMessageDelegate saveMessageDelegate = (SaveMessageDelegate)((AsyncResult)asyncResult).AsyncDelegate;
		saveMessageDelegate.EndInvoke(asyncResult);
	}

	/// <summary>
	/// Signatures that Begin methods bind to specific overloads of the synchronous methods.
	/// </summary>
	private delegate MailMessage2 RetrieveMessageDelegate(int sequenceNumber);

	private delegate void SaveMessageDelegate(int sequenceNumber, Stream output);

	private delegate void ConnectDelegate(bool isSSL);

	private delegate void DeleteMessageDelegate(int sequenceNumber);

	private delegate long GetMailboxSizeDelegate();

	private delegate void QuitDelegate();

	private delegate void CallbackDelegate();

	private delegate MessageInfo GetMessageInfoDelegate(int sequenceNumber);

	private delegate int GetMessageCountDelegate();

	private delegate void SaveMessageToFileDelegate(int sequenceNumber, string fileName);

	private delegate void CloseDelegate();

	private delegate RenvoNex.Pop3.Pop3MessageInfoCollection ListMessagesDelegate();

	private delegate void OpenSessionDelegate();
}
