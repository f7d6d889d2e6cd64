/*
 * Wraps an ImapClient2 held in pch to offer IMAP mailbox work: connecting and logging in,
 * selecting and managing folders, changing message flags, fetching, appending and saving messages,
 * turning search queries into IMAP search keys, and copying folders between the server and PST
 * files. Most synchronous methods validate their arguments, call EnsureConnected and then forward
 * to pch. Each Begin method runs the matching synchronous method through a private delegate's
 * BeginInvoke, and the paired End method casts AsyncResult.AsyncDelegate back to that delegate
 * type and calls EndInvoke. The one piece of shared state is currentFolder: ChangeFolder sets it,
 * CloseFolder and Disconnect clear it, and the PST routines reselect it when they finish. A
 * connection must exist before login, and a folder must be selected before the listing and
 * fetching calls that work on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Xml;
using RenvoNex;
using RenvoNex.IMap;
using RenvoNex.Outlook;

internal sealed partial class ImapFolderImpl : SmtpHostSettings
{
	private const int DefaultPort = 143;

	/// <summary>
	/// Set to true by the first OnPollTimer call so that Poll runs at most once; no shown code
	/// resets it.
	/// </summary>
	private bool pollStarted;

	/// <summary>
	/// Folder returned by the last successful ChangeFolder, or null when none is selected. Expunge
	/// requires it, ListRecentMessages reads its Name, and TryFetchMessage uses it to pick the
	/// folder on its second client.
	/// </summary>
	private ImapFolder currentFolder;

	/// <summary>
	/// Read only through GetUseSsl; ApplyCredentials uses it to choose between a LoginCredential
	/// and an OAuth2Credential.
	/// </summary>
	private bool useSsl;

	/// <summary>
	/// Runs Connect on a thread-pool thread through the delegate's BeginInvoke; the returned
	/// IAsyncResult must be passed to EndConnect.
	/// </summary>
	public IAsyncResult BeginConnect(AsyncCallback callback, object clientData)
	{
		return new ConnectAction(Connect).BeginInvoke(callback, clientData);
	}

	public void EndConnect(IAsyncResult result)
	{
		// The cast needs the IAsyncResult that BeginConnect returned. A result from another Begin
		// method holds a different delegate type and fails here with InvalidCastException.
		ConnectAction action = (ConnectAction)((AsyncResult)result).AsyncDelegate;
		// EndInvoke blocks until Connect finishes and rethrows any exception Connect raised on the
		// worker thread.
		action.EndInvoke(result);
	}

	public IAsyncResult BeginMoveMessage(int sequenceNumber, string folderName, AsyncCallback callback, object clientData)
	{
		// The sequence number and folder name pass unchanged to MoveMessage, which validates them
		// on the worker thread; bad arguments therefore surface from EndMoveMessage.
		return new MoveAction(MoveMessage).BeginInvoke(sequenceNumber, folderName, callback, clientData);
	}

	public void EndMoveMessage(IAsyncResult result)
	{
		MoveAction action = (MoveAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginCreateFolder(string folderName, AsyncCallback callback, object clientData)
	{
		// Runs CreateFolder asynchronously; its argument checks surface when EndCreateFolder calls
		// EndInvoke.
		return new StringAction(CreateFolder).BeginInvoke(folderName, callback, clientData);
	}

	public void EndCreateFolder(IAsyncResult result)
	{
		StringAction action = (StringAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginDeleteFolder(string name, AsyncCallback callback, object clientData)
	{
		// Runs DeleteFolder asynchronously through the same StringAction delegate type that
		// BeginCreateFolder uses.
		return new StringAction(DeleteFolder).BeginInvoke(name, callback, clientData);
	}

	public void EndDeleteFolder(IAsyncResult result)
	{
		StringAction action = (StringAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginMarkAsDeleted(int sequenceNumber, AsyncCallback callback, object clientData)
	{
		// Runs MarkAsDeleted asynchronously; a negative sequence number surfaces as
		// ArgumentOutOfRangeException from EndMarkAsDeleted.
		return new SequenceDeleteAction(MarkAsDeleted).BeginInvoke(sequenceNumber, callback, clientData);
	}

	public void EndMarkAsDeleted(IAsyncResult result)
	{
		SequenceDeleteAction action = (SequenceDeleteAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginMarkAsSeen(int sequenceNumber, AsyncCallback callback, object clientData)
	{
		// Runs MarkAsSeen asynchronously; EndMarkAsSeen must receive this call's IAsyncResult.
		return new SequenceSeenAction(MarkAsSeen).BeginInvoke(sequenceNumber, callback, clientData);
	}

	public void EndMarkAsSeen(IAsyncResult result)
	{
		SequenceSeenAction action = (SequenceSeenAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginDisconnect(AsyncCallback callback, object clientData)
	{
		// Runs Disconnect asynchronously. Disconnect swallows its own IMAP and
		// InvalidOperationException errors, so EndDisconnect rethrows only other exception types.
		return new DisconnectAction(Disconnect).BeginInvoke(callback, clientData);
	}

	public void EndDisconnect(IAsyncResult result)
	{
		DisconnectAction action = (DisconnectAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginExpunge(AsyncCallback callback, object clientData)
	{
		// Expunge has the same parameterless void signature as Disconnect, so it reuses the
		// DisconnectAction delegate type, and EndExpunge casts to that same type.
		return new DisconnectAction(Expunge).BeginInvoke(callback, clientData);
	}

	public void EndExpunge(IAsyncResult result)
	{
		DisconnectAction action = (DisconnectAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginFetchMessage(int sequenceNumber, AsyncCallback callback, object clientData)
	{
		// Runs FetchMessage (the non-peek fetch) asynchronously; EndFetchMessage returns the
		// message.
		return new FetchFunc(FetchMessage).BeginInvoke(sequenceNumber, callback, clientData);
	}

	public MailMessage2 EndFetchMessage(IAsyncResult result)
	{
		FetchFunc func = (FetchFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public IAsyncResult BeginGetFolder(string name, AsyncCallback callback, object clientData)
	{
		// Runs GetFolder asynchronously; EndGetFolder returns the ImapFolder.
		return new FolderFunc(GetFolder).BeginInvoke(name, callback, clientData);
	}

	public IAsyncResult BeginGetMessageCount(string name, AsyncCallback callback, object clientData)
	{
		// Runs GetMessageCount, which performs a full folder lookup, asynchronously;
		// EndGetMessageCount returns the count.
		return new CountFunc(GetMessageCount).BeginInvoke(name, callback, clientData);
	}

	public IAsyncResult BeginListFolders(AsyncCallback callback, object clientData)
	{
		// Runs ListFolders asynchronously; EndListFolders returns the collection.
		return new ListFoldersFunc(ListFolders).BeginInvoke(callback, clientData);
	}

	public ImapFolder EndGetFolder(IAsyncResult result)
	{
		FolderFunc func = (FolderFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public int EndGetMessageCount(IAsyncResult result)
	{
		CountFunc func = (CountFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public ImapFolderCollection EndListFolders(IAsyncResult result)
	{
		ListFoldersFunc func = (ListFoldersFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public IAsyncResult BeginListMessages(AsyncCallback callback, object clientData)
	{
		// Runs ListMessages asynchronously; the folder listed is whatever is selected when the
		// worker thread runs.
		return new ListMessagesFunc(ListMessages).BeginInvoke(callback, clientData);
	}

	public ImapMessageCollection EndListMessages(IAsyncResult result)
	{
		ListMessagesFunc func = (ListMessagesFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public IAsyncResult BeginSearchMessages(string searchKey, AsyncCallback callback, object clientData)
	{
		// Runs SearchMessages asynchronously, so errors from building the search key also surface
		// from EndSearchMessages.
		return new MessageSearchFunc(SearchMessages).BeginInvoke(searchKey, callback, clientData);
	}

	public ImapMessageCollection EndSearchMessages(IAsyncResult result)
	{
		MessageSearchFunc func = (MessageSearchFunc)((AsyncResult)result).AsyncDelegate;
		return func.EndInvoke(result);
	}

	public IAsyncResult BeginLogin(AsyncCallback callback, object clientData)
	{
		// Runs Authenticate rather than LoginIfNeeded, so a login without credentials fails with
		// ImapException.
		return new LoginAction(Authenticate).BeginInvoke(callback, clientData);
	}

	public void EndLogin(IAsyncResult result)
	{
		LoginAction action = (LoginAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginRenameFolder(string name, string newName, AsyncCallback callback, object clientData)
	{
		// Runs RenameFolder asynchronously with both names passed through unchanged.
		return new RenameAction(RenameFolder).BeginInvoke(name, newName, callback, clientData);
	}

	public void EndRenameFolder(IAsyncResult result)
	{
		RenameAction action = (RenameAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginLogout(AsyncCallback callback, object clientData)
	{
		// Runs Logout asynchronously; EndLogout rethrows its InvalidOperationException when there
		// is no connection.
		return new LogoutAction(Logout).BeginInvoke(callback, clientData);
	}

	public void EndLogout(IAsyncResult result)
	{
		LogoutAction action = (LogoutAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginWriteMessageToStream(int sequenceNumber, Stream output, AsyncCallback callback, object clientData)
	{
		// The output stream is written on the worker thread, so the caller must not use it until
		// EndWriteMessageToStream returns.
		return new WriteStreamAction(WriteMessageToStream).BeginInvoke(sequenceNumber, output, callback, clientData);
	}

	public void EndWriteMessageToStream(IAsyncResult result)
	{
		WriteStreamAction action = (WriteStreamAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginSelectFolder(string folderName, bool force, AsyncCallback callback, object clientData)
	{
		// Runs ChangeFolder asynchronously, so currentFolder changes on the worker thread before
		// EndSelectFolder returns.
		return new SelectAction(ChangeFolder).BeginInvoke(folderName, force, callback, clientData);
	}

	public void EndSelectFolder(IAsyncResult result)
	{
		SelectAction action = (SelectAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginSubscribeFolder(string name, AsyncCallback callback, object clientData)
	{
		// Runs SubscribeFolder asynchronously.
		return new SubscribeAction(SubscribeFolder).BeginInvoke(name, callback, clientData);
	}

	public void EndSubscribeFolder(IAsyncResult result)
	{
		SubscribeAction action = (SubscribeAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginUnmarkDeleted(int sequenceNumber, AsyncCallback callback, object clientData)
	{
		// Runs UnmarkDeleted asynchronously.
		return new SequenceUnmarkAction(UnmarkDeleted).BeginInvoke(sequenceNumber, callback, clientData);
	}

	public void EndUnmarkDeleted(IAsyncResult result)
	{
		SequenceUnmarkAction action = (SequenceUnmarkAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginMarkAsUnseen(int sequenceNumber, AsyncCallback callback, object clientData)
	{
		// Runs MarkAsUnseen asynchronously through the SequenceAction delegate type.
		return new SequenceAction(MarkAsUnseen).BeginInvoke(sequenceNumber, callback, clientData);
	}

	public void EndMarkAsUnseen(IAsyncResult result)
	{
		SequenceAction action = (SequenceAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginCloseFolder(AsyncCallback callback, object clientData)
	{
		// Runs CloseFolder asynchronously, which clears currentFolder on the worker thread.
		return new CloseAction(CloseFolder).BeginInvoke(callback, clientData);
	}

	public void EndCloseFolder(IAsyncResult result)
	{
		CloseAction action = (CloseAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public IAsyncResult BeginExpungeFolder(string folderName, AsyncCallback callback, object clientData)
	{
		// Runs ExpungeFolder asynchronously; EndExpungeFolder must receive this call's
		// IAsyncResult.
		return new FolderNameAction(ExpungeFolder).BeginInvoke(folderName, callback, clientData);
	}

	public void EndExpungeFolder(IAsyncResult result)
	{
		FolderNameAction action = (FolderNameAction)((AsyncResult)result).AsyncDelegate;
		action.EndInvoke(result);
	}

	public ImapFolderImpl()
	{
		__n4e07408562bedb8b60ce05c1();
	}

	public ImapFolderImpl(string hostname)
		: base(hostname)
	{
	}

	public ImapFolderImpl(string hostname, int port) : base(hostname, port)
	{
	}

	public ImapFolderImpl(string hostname, string shortUserName, string password)
		: base(hostname, shortUserName, password)
	{
		// ApplyCredentials runs after the base constructor has stored the values. useSsl is still
		// false at this point, so a LoginCredential is set whenever khk and khj are both non-null.
		ApplyCredentials();
	}

	public ImapFolderImpl(string hostname, string shortUserName, string password, bool sslSecured) : base(hostname, shortUserName, password, sslSecured)
	{
		// SetUseSsl must run before ApplyCredentials, because ApplyCredentials reads GetUseSsl.
		// With sslSecured true, the LoginCredential branch is skipped and only an OAuth2Credential
		// is set, and only when khk and khm are non-null.
		SetUseSsl(sslSecured);
		ApplyCredentials();
	}

	public ImapFolderImpl(string hostname, int port, string shortUserName, string password) : base(hostname, port, shortUserName, password)
	{
		ApplyCredentials();
	}

	public ImapFolderImpl(string hostname, int port, string shortUserName, string password, bool sslSecured) : base(hostname, port, shortUserName, password, sslSecured)
	{
		SetUseSsl(sslSecured);
		ApplyCredentials();
	}

	public ImapFolderImpl(string hostname, int port, string shortUserName, string password, RemoteCertificateValidationCallback userCertificateValidationCallback) : base(hostname, port, shortUserName, password)
	{
		ApplyCredentials();
		// The validation callback is stored on pch after the credentials are applied; this
		// constructor leaves useSsl false.
		this.pch.lwx = userCertificateValidationCallback;
	}

	public ImapFolder GetCurrentFolder()
	{
		return this.currentFolder;
	}

	public override string GetHost()
	{
		// Returns khh as SetHost or Initialize last stored it, which means trimmed.
		return this.khh;
	}

	public override void SetHost(string value)
	{
		// Every connection setting except auto-reconnect and authentication type is rejected while
		// __n35135aaa6cc23891b40cb3f3 returns true.
		if (__n35135aaa6cc23891b40cb3f3())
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
		// The stored host is trimmed, so " host " becomes "host". A value made only of spaces
		// passes the length check and is stored as an empty string.
		this.khh = value.Trim();
	}

	public override int GetPort()
	{
		return this.khi;
	}

	public override void SetPort(int value)
	{
		if (__n35135aaa6cc23891b40cb3f3())
		{
			throw new InvalidOperationException("Invalid operation while a message is being sent.");
		}
		// Accepts 0 through 65535 inclusive. A port of 0 is accepted here, and only Initialize
		// replaces 0 with 143.
		if (value < 0 || value > 65535)
		{
			throw new ArgumentOutOfRangeException("port");
		}
		// The new port is stored only; an open connection is not touched, and the value is used
		// the next time ConnectIfNeeded connects.
		this.khi = value;
	}

	public bool GetUseSsl()
	{
		return this.useSsl;
	}

	public void SetUseSsl(bool value)
	{
		this.useSsl = value;
	}

	public override string GetPassword()
	{
		return this.khj;
	}

	public override void SetPassword(string value)
	{
		if (__n35135aaa6cc23891b40cb3f3())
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
		// The password is stored as given, without trimming, unlike the host.
		this.khj = value;
		this.pch.__n5feceb66ffc86f38d952786c(null);
	}

	public override string GetUserName()
	{
		return this.khk;
	}

	public override void SetUserName(string value)
	{
		if (__n35135aaa6cc23891b40cb3f3())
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
		// The user name is stored untrimmed. ApplyCredentials and TryFetchMessage read it from khk
		// later.
		this.khk = value;
		this.pch.__n5feceb66ffc86f38d952786c(null);
	}

	public int GetTimeout()
	{
		// The timeout lives on pch rather than on this object, so the getter and setter only
		// forward to it.
		return this.pch.__n3fdba35f04dc8c462986c992();
	}

	public void SetTimeout(int value)
	{
		if (__n35135aaa6cc23891b40cb3f3())
		{
			throw new InvalidOperationException("Invalid operation while a message is being sent.");
		}
		// Negative values are rejected and zero is accepted; the value is passed to pch unchanged.
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		this.pch.__n4b227777d4dd1fc61c6f884f(value);
	}

	public bool GetAutoReconnect()
	{
		return this.pch.__nb17ef6d19c7a5b1ee83b907c();
	}

	public void SetAutoReconnect(bool value)
	{
		// Unlike the other setters, this one has no guard against an operation in progress.
		// TryFetchMessage copies this value onto its own client.
		this.pch.__n5feceb66ffc86f38d952786c(value);
	}

	public ReadMode GetAuthenticationType()
	{
		// The authentication type is held on pch, and both accessors only forward to it.
		return this.pch.GetCallback();
	}

	public void SetAuthenticationType(ReadMode value)
	{
		this.pch.SetCallback(value);
	}

	internal ICredentialProvider GetCredentials()
	{
		return this.pch.__n4523540f1504cd17100c4835();
	}

	internal void SetCredentials(ICredentialProvider value)
	{
		if (__n35135aaa6cc23891b40cb3f3())
		{
			throw new InvalidOperationException("Invalid operation while a message is being sent.");
		}
		// Credentials set here go straight to pch. LoginIfNeeded and Authenticate call
		// ApplyCredentials only when pch's credential getter returns null, so an explicitly set
		// provider takes precedence.
		this.pch.__n5feceb66ffc86f38d952786c(value);
	}

	private X509CertificateCollection GetClientCertificates()
	{
		return this.pch.__ne629fa6598d732768f7c726b();
	}

	public void Connect()
	{
		// The order matters: LoginIfNeeded starts with EnsureConnected, which throws "No
		// connection." if the connect step did not leave pch connected.
		this.ConnectIfNeeded();
		this.LoginIfNeeded();
	}

	public void SetConnectionState(bool login)
	{
		// Connects every time, but logs in only when login is true, which allows a connection to
		// be opened and authenticated later.
		this.ConnectIfNeeded();
		if (login)
		{
			this.LoginIfNeeded();
		}
	}

	public void ConnectWithOptions(ImapAuthenticationType authenticationType)
	{
		// Requires an existing connection, because Authenticate begins with EnsureConnected
		// instead of connecting.
		this.Authenticate();
	}

	public void Authenticate()
	{
		// Authenticate differs from LoginIfNeeded in two ways: it copies lws into the stream only
		// when credentials were missing, and it throws ImapException when the stream still has
		// none.
		this.EnsureConnected();
		// When pch.IsConnected returns true, there is nothing more to do and no command is sent.
		if (this.pch.IsConnected())
		{
			return;
		}
		if (this.pch.__n4523540f1504cd17100c4835() == null)
		{
			this.ApplyCredentials();
			this.pch.GetStream().gyg = this.pch.lws;
		}
		if (this.pch.GetStream().gyg == null)
		{
			// Reached when credentials existed already but the stream's gyg was never set, or when
			// ApplyCredentials left lws null, for example with no user name.
			throw new ImapException("Authentication failed");
		}
		this.pch.Initialize();
	}

	public bool TrySelectFolder(string name)
	{
		ImapFolder folder;
		// Only looks the folder up through TryGetFolder and discards it, so currentFolder stays
		// unchanged.
		return this.TryGetFolder(name, out folder);
	}

	public bool TryGetFolder(string name, out ImapFolder folder)
	{
		// An empty name still throws, even in this Try method; only a lookup failure returns
		// false.
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		bool result;
		// Only ImapException is turned into false. Connection errors and other exceptions from
		// GetFolder still propagate.
		try
		{
			folder = this.GetFolder(name);
			result = true;
		}
		catch (ImapException)
		{
			folder = null;
			result = false;
		}
		return result;
	}

	public void SelectFolder(string folderName)
	{
		this.ChangeFolder(folderName, false);
	}

	public void ChangeFolder(string folderName, bool force)
	{
		if (string.IsNullOrEmpty(folderName))
		{
			// Throws ArgumentNullException for an empty string as well as for null.
			throw new ArgumentNullException("folderName");
		}
		this.EnsureConnected();
		if (this.currentFolder != null)
		{
			// Any previously selected folder goes through pch.Expunge, the same call CloseFolder
			// makes, before the new folder is selected.
			this.pch.Expunge();
			// Clearing currentFolder before the new lookup means that if pch.GetFolder throws,
			// currentFolder is null rather than still naming the old folder.
			this.currentFolder = null;
		}
		this.currentFolder = this.pch.GetFolder(folderName);
		// The unseen count is the number of UIDs that an UNSEEN search returns in the newly
		// selected folder. For example, three matching UIDs give unseenCount 3.
		this.currentFolder.unseenCount = this.pch.SearchUids("UNSEEN").Count;
	}

	public void UpdateFlagsBySequence(int sequenceNumber, MessageFlags2 flags)
	{
		// Sequence numbers of zero or more pass this check. Unlike the UID variant, an empty flag
		// set is still sent to the server.
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		this.pch.SetFlags(sequenceNumber, flags);
	}

	public void UpdateFlagsByUniqueId(string uniqueId, MessageFlags2 flags)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		// An empty flag set returns before the connection check, so this call does nothing, and
		// throws nothing, even while disconnected.
		if (flags.IsNone())
		{
			return;
		}
		this.EnsureConnected();
		this.pch.SetFlagsByUid(uniqueId, flags);
	}

	public void AddFlagsByUniqueId(string uniqueId, MessageFlags2 flags)
	{
		// Validation order: an empty uniqueId throws first, then an empty flag set returns early,
		// and only then is the connection checked.
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		if (flags.IsNone())
		{
			return;
		}
		this.EnsureConnected();
		this.pch.RemoveFlagsByUid(uniqueId, flags);
	}

	public void AddFlagsBySequence(int sequenceNumber, MessageFlags2 flags)
	{
		if (sequenceNumber < 0)
		{
			// Only negative numbers are rejected; there is no early return for an empty flag set
			// on this path.
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		this.pch.RemoveFlags(sequenceNumber, flags);
	}

	public void RemoveFlagsByUniqueId(string uniqueId, MessageFlags2 flags)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			// Same order as the other UID variants: a bad id throws, empty flags return, and then
			// the connection is required.
			throw new ArgumentException("uniqueId can not be empty.");
		}
		if (flags.IsNone())
		{
			return;
		}
		this.EnsureConnected();
		this.pch.ReplaceFlagsByUid(uniqueId, flags);
	}

	public void RemoveFlagsBySequence(int sequenceNumber, MessageFlags2 flags)
	{
		if (sequenceNumber < 0)
		{
			// Negative sequence numbers throw before the connection is checked.
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		this.pch.ReplaceFlags(sequenceNumber, flags);
	}

	public void MarkAsDeleted(int sequenceNumber)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		// Uses the same pch.SetFlags path as UpdateFlagsBySequence, with the Deleted flag built by
		// MessageFlags2.Deleted.
		this.pch.SetFlags(sequenceNumber, MessageFlags2.Deleted());
	}

	public void MarkAsSeen(int sequenceNumber)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		// Uses MessageFlags2.SeenInternal here, while MarkAsUnseen removes MessageFlags2.Seen.
		this.pch.SetFlags(sequenceNumber, MessageFlags2.SeenInternal());
	}

	/// <summary>
	/// Serializes the message into memory and appends it to folderName with the Seen flag,
	/// returning the UID string from the append response. The target folder does not need to be
	/// selected.
	/// </summary>
	public string ReadMessageFromFolder(string folderName, MailMessage2 messageImpl)
	{
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		if (messageImpl == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		this.EnsureConnected();
		// Buffering the whole message in memory means its byte length is known before the append
		// starts.
		MemoryStream memoryStream = new MemoryStream();
		string result;
		try
		{
			messageImpl.WriteTo(memoryStream);
			// The Length of the buffered stream is passed as the message size for the append.
			AppendUidResponse response = this.pch.AppendMessage(memoryStream, folderName, MessageFlags2.Seen().ToImapString(), memoryStream.Length);
			result = response.Uid();
		}
		finally
		{
			// The buffer is disposed even if the append throws; in that case no UID is returned
			// and the exception propagates.
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Appends a file's raw bytes unchanged as one message with the Seen flag, returning the new
	/// UID.
	/// </summary>
	public string ReadMessageFromFile(string folderName, string fileName)
	{
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentException("fileName can not be empty.");
		}
		this.EnsureConnected();
		// File.OpenRead runs after the connection check, so a missing file throws only after a
		// connection is confirmed, but before anything is sent.
		FileStream fileStream = File.OpenRead(fileName);
		string result;
		try
		{
			// The file's length on disk is passed as the message size.
			AppendUidResponse response = this.pch.AppendMessage(fileStream, folderName, MessageFlags2.Seen().ToImapString(), fileStream.Length);
			result = response.Uid();
		}
		finally
		{
			if (fileStream != null)
			{
				((IDisposable)fileStream).Dispose();
			}
		}
		return result;
	}

	public void MarkAsDeletedByUniqueId(string uniqueId)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		this.EnsureConnected();
		// The message is flagged Deleted by UID through the same SetFlagsByUid path as
		// UpdateFlagsByUniqueId; the flag alone does not remove it here.
		this.pch.SetFlagsByUid(uniqueId, MessageFlags2.Deleted());
	}

	public void MoveMessage(int sequenceNumber, string folderName)
	{
		// Both arguments are validated before the connection check, so bad input throws
		// ArgumentException variants even while disconnected.
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		this.EnsureConnected();
		this.pch.SendIdCommand(sequenceNumber, folderName);
	}

	public void MoveMessageByUniqueId(string uniqueId, string folderName)
	{
		// An empty id is reported before an empty folder name when both are bad.
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		this.EnsureConnected();
		this.pch.SendNamedCommand(uniqueId, folderName);
	}

	public void CreateFolder(string folderName)
	{
		// No EnsureConnected check is made before forwarding to pch.
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		this.pch.ExamineFolder(folderName);
	}

	public void DeleteFolder(string folderName)
	{
		// No EnsureConnected check is made. DeleteUnmatchedFolders calls this for every IMAP
		// folder it does not find in the PST.
		if (string.IsNullOrEmpty(folderName))
		{
			throw new ArgumentException("folderName can not be empty.");
		}
		this.pch.CreateFolder(folderName);
	}

	public void Expunge()
	{
		this.EnsureConnected();
		// The connection is checked before the folder, so while disconnected the "No connection."
		// error is raised even if a folder was selected earlier.
		if (this.currentFolder == null)
		{
			throw new InvalidOperationException("No outlookFolder is selected.");
		}
		this.pch.Check();
	}

	public void RenameFolder(string name, string newName)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException("newName", "newName can not be empty.");
		}
		if (string.IsNullOrEmpty(newName))
		{
			throw new ArgumentNullException("folderName", "folderName can not be empty.");
		}
		// No EnsureConnected check is made before forwarding to pch.
		this.pch.RenameFolder(name, newName);
	}

	public ImapFolder GetFolder(string name)
	{
		// An empty name throws here. GetMessageCount, TryGetFolder and ListRecentMessages all
		// inherit this check.
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentException("folderName should not be empty.");
		}
		// Returns folder information from pch without selecting the folder, so currentFolder is
		// unaffected.
		return this.pch.GetFolderInfo(name);
	}

	public int GetMessageCount(string name)
	{
		// Each call performs a fresh folder lookup, so the count reflects the server at the time
		// of the call.
		return this.GetFolder(name).MessageCount;
	}

	public ImapFolderCollection ListFolders()
	{
		this.EnsureConnected();
		// Requires a connection and returns the collection pch builds.
		return this.pch.ListFolders();
	}

	/// <summary>
	/// Lists the folders that pch.ListFoldersMatching returns for name. WriteFolderToPst and
	/// ImportPstFolderContents both use this listing to find child folders.
	/// </summary>
	public ImapFolderCollection ListSubFolders(string name)
	{
		ImapFolderCollection result;
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentException("folderName should not be empty.");
		}
		this.EnsureConnected();
		result = this.pch.ListFoldersMatching(name);
		return result;
	}

	public ImapMessageCollection ListMessages()
	{
		// No connection check is made. Callers in this class select the folder they want right
		// before listing.
		return this.pch.FetchMessageHeaders();
	}

	/// <summary>
	/// Returns up to maxNumberOfMessages message headers from the end of the current folder. A
	/// folder must already be selected, because GetCurrentFolder().Name is read with no null check.
	/// </summary>
	public ImapMessageCollection ListRecentMessages(int maxNumberOfMessages)
	{
		if (maxNumberOfMessages < 1)
		{
			throw new ArgumentOutOfRangeException("maxNumberOfMessages");
		}
		ImapFolder imapFolder = this.GetFolder(this.GetCurrentFolder().Name);
		int rangeEnd = imapFolder.MessageCount;
		// If the request covers the whole folder, all headers are fetched in one call; for
		// example, max 10 with 7 messages fetches all 7.
		if (maxNumberOfMessages >= rangeEnd)
		{
			return this.pch.FetchMessageHeaders();
		}
		// Example: max 10 with 50 messages gives rangeStart 41 and rangeEnd 50, so envelopes 41 to
		// 50 are fetched.
		int rangeStart = rangeEnd - maxNumberOfMessages + 1;
		ImapMessageCollection imapMessageCollection = this.pch.FetchEnvelopes(rangeStart, rangeEnd);
		// Fewer envelopes than requested leave a shortfall. For example, if 41 to 50 returned 8,
		// the shortfall is 2.
		int shortfall = maxNumberOfMessages - imapMessageCollection.Count;
		while (shortfall > 0)
		{
			imapFolder = this.GetFolder(this.GetCurrentFolder().Name);
			// The folder size is read again on each pass; if it has dropped to max or fewer
			// messages, the whole folder is returned instead.
			if (maxNumberOfMessages >= imapFolder.MessageCount)
			{
				return this.pch.FetchMessageHeaders();
			}
			// The next range starts just after the last requested end. With rangeEnd 50 and a
			// shortfall of 2, envelopes 51 to 52 are fetched and the shortfall falls by however
			// many arrive.
			rangeStart = rangeEnd + 1;
			rangeEnd += shortfall;
			ImapMessageCollection imapMessageCollection2 = this.pch.FetchEnvelopes(rangeStart, rangeEnd);
			foreach (ImapMessage item in imapMessageCollection2)
			{
				imapMessageCollection.Add(item);
			}
			shortfall -= imapMessageCollection2.Count;
		}
		return imapMessageCollection;
	}

	public ImapMessageCollection SearchMessages(string searchKey)
	{
		// The plain search string goes through SearchQuery and BuildSearchKey, which convert it to
		// XML and back into the IMAP key text passed to pch.
		return this.pch.SearchMessages(this.BuildSearchKey(new SearchQuery(searchKey)));
	}

	public void Logout()
	{
		this.EnsureConnected();
		// Calls pch.CloseMailbox after the connection check; currentFolder is left as it is.
		this.pch.CloseMailbox();
	}

	public void SubscribeFolder(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			// An empty name throws before the connection is checked.
			throw new ArgumentException("folderName can not be empty.");
		}
		this.EnsureConnected();
		this.pch.Subscribe(name);
	}

	public void ExpungeFolder(string folderName)
	{
		if (string.IsNullOrEmpty(folderName))
		{
			// An empty folder name throws before the connection is checked.
			throw new ArgumentException("folderName can not be empty.");
		}
		this.EnsureConnected();
		this.pch.SelectFolder(folderName);
	}

	public ImapMessage GetMessageBySequence(int sequenceNumber)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		// No connection check is made, and only the first entry of the fetched collection is
		// returned.
		ImapMessageCollection imapMessageCollection = this.pch.FetchHeaders(sequenceNumber);
		return imapMessageCollection[0];
	}

	public ImapMessage GetMessageByUniqueId(string uniqueId)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		// Like the sequence variant, this returns only the first header in the collection and does
		// not call EnsureConnected.
		ImapMessageCollection imapMessageCollection = this.pch.FetchHeadersByUid(uniqueId);
		return imapMessageCollection[0];
	}

	public MailMessage2 FetchMessage(int sequenceNumber)
	{
		// Always the non-peek branch of FetchMessageBySequence, which calls pch.FetchMessage.
		return this.FetchMessageBySequence(sequenceNumber, false);
	}

	public MailMessage2 FetchMessageByUniqueId(string uniqueId)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		// No connection check is made; only the id is validated before the fetch.
		return this.pch.FetchMessageByUid(uniqueId);
	}

	/// <summary>
	/// Fetches the whole message as one string and copies it into output. The output stream is
	/// neither flushed nor closed, so its owner must do that.
	/// </summary>
	public void WriteMessageToStream(int sequenceNumber, Stream output)
	{
		if (output == null)
		{
			throw new ArgumentNullException("output");
		}
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		string text = this.pch.FetchMessageText(sequenceNumber);
		// The fetched text is wrapped in a StringBackedStream so that StreamCopier2 can copy it
		// like any other stream source.
		Stream source = new StringBackedStream(ref text);
		try
		{
			StreamCopier2.CopyStream(source, output);
		}
		finally
		{
			if (source != null)
			{
				((IDisposable)source).Dispose();
			}
		}
		// Keeps text reachable until this point, which covers the whole copy and the disposal of
		// the stream built over it.
		GC.KeepAlive(text);
	}

	/// <summary>
	/// The UID counterpart of WriteMessageToStream: it validates output first, then the id, and
	/// leaves output open.
	/// </summary>
	public void WriteMessageByUniqueId(string uniqueId, Stream output)
	{
		if (output == null)
		{
			throw new ArgumentNullException("output");
		}
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		// The message text is fetched by UID before any bytes are written to output.
		string text = this.pch.FetchMessageTextByUid(uniqueId);
		Stream source = new StringBackedStream(ref text);
		try
		{
			StreamCopier2.CopyStream(source, output);
		}
		finally
		{
			if (source != null)
			{
				((IDisposable)source).Dispose();
			}
		}
		GC.KeepAlive(text);
	}

	/// <summary>
	/// Creates or truncates fileName before fetching, so a failed fetch leaves an empty or partly
	/// written file behind.
	/// </summary>
	public void SaveMessageByUniqueIdToFile(string uniqueId, string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException("fileName");
		}
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		Stream output = File.Create(fileName);
		try
		{
			// The file stream is disposed even if the write throws, so the file handle is released
			// on failure.
			this.WriteMessageByUniqueId(uniqueId, output);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
	}

	/// <summary>
	/// Same pattern as the UID version: the file is created first, and if writing fails it may be
	/// left empty or partial.
	/// </summary>
	public void SaveMessageToFile(int sequenceNumber, string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException("fileName");
		}
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		Stream output = File.Create(fileName);
		try
		{
			// The file is closed only after WriteMessageToStream has copied all of the message
			// text.
			this.WriteMessageToStream(sequenceNumber, output);
		}
		finally
		{
			if (output != null)
			{
				((IDisposable)output).Dispose();
			}
		}
	}

	public void UnmarkDeleted(int sequenceNumber)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		// Removes the Deleted flag through the same pch.RemoveFlags path that MarkAsUnseen uses.
		this.pch.RemoveFlags(sequenceNumber, MessageFlags2.Deleted());
	}

	public void MarkAsUnseen(int sequenceNumber)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		this.EnsureConnected();
		// Removes MessageFlags2.Seen, which is not the SeenInternal value that MarkAsSeen sets.
		this.pch.RemoveFlags(sequenceNumber, MessageFlags2.Seen());
	}

	public void UnmarkDeletedByUniqueId(string uniqueId)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("uniqueId can not be empty.");
		}
		this.EnsureConnected();
		// The UID form of UnmarkDeleted; it requires a connection and a non-empty id.
		this.pch.RemoveFlagsByUid(uniqueId, MessageFlags2.Deleted());
	}

	public void CloseFolder()
	{
		this.EnsureConnected();
		// Makes the same pch.Expunge call that ChangeFolder makes before switching, and then
		// leaves no folder selected.
		this.pch.Expunge();
		this.currentFolder = null;
	}

	public void Disconnect()
	{
		try
		{
			// Uses the same check as EnsureConnected, so calling Disconnect without a connection
			// does nothing.
			if (this.pch.__n4ec9599fc203d176a301536c())
			{
				// currentFolder is cleared before logging out, so it ends up null even if Logout
				// throws.
				this.currentFolder = null;
				this.pch.Logout();
				this.pch.__n19581e27de7ced00ff1ce50b();
			}
		}
		catch (InvalidOperationException)
		{
		}
		catch (ImapException)
		{
		}
	}

	protected override void Dispose10(bool disposing)
	{
		// Disconnects before the base disposal runs, so the session is closed while pch is still
		// usable.
		this.Disconnect();
		base.__nd4735e3a265e16eee03f5971(disposing);
	}

	public Attachment GetAttachment(int messageSequenceNumber, string attachmentName)
	{
		if (messageSequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("messageSequenceNumber");
		}
		if (string.IsNullOrEmpty(attachmentName))
		{
			throw new ArgumentException("attachmentName is null or empty");
		}
		// No connection check is made; both arguments are validated and the work is forwarded to
		// pch.
		return this.pch.FetchAttachment(messageSequenceNumber, attachmentName);
	}

	public MailMessage2 FetchMessageBySequence(int sequenceNumber, bool peek)
	{
		if (sequenceNumber < 0)
		{
			throw new ArgumentOutOfRangeException("sequenceNumber");
		}
		// peek true calls pch.FetchMessageData, and false calls pch.FetchMessage, which is the
		// path FetchMessage always takes.
		if (peek)
		{
			return this.pch.FetchMessageData(sequenceNumber);
		}
		return this.pch.FetchMessage(sequenceNumber);
	}

	/// <summary>
	/// Creates a new PST file at path and copies the given IMAP folders and their messages into it;
	/// the PST is disposed even if copying fails.
	/// </summary>
	public void ImportFolders(ImapFolderCollection folders, string path, SubscriptionFlags options)
	{
		if (string.IsNullOrEmpty(path))
		{
			throw new ArgumentException("File name can not be empty");
		}
		PstFile pst = PstFile.CreateFile(path, VisibilityLevel.Default);
		try
		{
			this.WriteFoldersToPst(folders, pst, options);
		}
		finally
		{
			if (pst != null)
			{
				((IDisposable)pst).Dispose();
			}
		}
	}

	public void ImportFoldersFromStream(ImapFolderCollection folders, Stream stream, SubscriptionFlags options)
	{
		// The stream variant checks folders before creating the PST. The file variant leaves that
		// check to WriteFoldersToPst, which runs after the file is created.
		if (folders == null)
		{
			throw new ArgumentNullException("folders");
		}
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// The stream must be writable because a new PST is built inside it.
		if (!stream.CanWrite)
		{
			throw new NotSupportedException("The stream can not write");
		}
		PstFile pst = PstFile.CreateStream(stream, VisibilityLevel.Default);
		try
		{
			this.WriteFoldersToPst(folders, pst, options);
		}
		finally
		{
			if (pst != null)
			{
				((IDisposable)pst).Dispose();
			}
		}
	}

	/// <summary>
	/// Opens an existing PST file and pushes its top-level folders and messages to the server
	/// through ExportPstRoot.
	/// </summary>
	public void ExportToPstFile(string path, TraceFlags option)
	{
		if (string.IsNullOrEmpty(path))
		{
			throw new ArgumentException("File name can not be empty.");
		}
		PstFile pst = PstFile.OpenFile(path, false);
		try
		{
			this.ExportPstRoot(pst, option);
		}
		finally
		{
			if (pst != null)
			{
				((IDisposable)pst).Dispose();
			}
		}
	}

	public void ExportToPstStream(Stream stream, TraceFlags option)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		// Here the stream only needs to be readable, since the PST is read and its content is
		// written to the server.
		if (!stream.CanRead)
		{
			throw new NotSupportedException("The stream can not read");
		}
		PstFile pst = PstFile.OpenStream(stream, false);
		try
		{
			this.ExportPstRoot(pst, option);
		}
		finally
		{
			if (pst != null)
			{
				((IDisposable)pst).Dispose();
			}
		}
	}

	public void ExportPstRoot(PstFile pst, TraceFlags option)
	{
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		// The selected folder is remembered because ImportPstFolderContents selects each folder it
		// fills; the finally block restores it.
		ImapFolder imapFolder = this.GetCurrentFolder();
		try
		{
			OutlookFolderCollection subFolders = pst.RootFolder().GetSubFolders();
			foreach (OutlookFolder subFolder in subFolders)
			{
				// Top-level PST folders named "Deleted items", in any letter case, are skipped;
				// every other top-level folder is mirrored onto the server.
				if (subFolder.Name.Equals("Deleted items", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				// A null parent places the folder at the top level of the IMAP hierarchy.
				this.ImportPstFolder(pst, subFolder, null, option);
			}
		}
		finally
		{
			if (imapFolder != null)
			{
				// The folder is reselected by name, which runs ChangeFolder again on the folder
				// that was current before.
				this.SelectFolder(imapFolder.Name);
			}
		}
	}

	public void ExportFolderTreeToFile(string path, ImapFolderCollection folders, TraceFlags option)
	{
		if (string.IsNullOrEmpty(path))
		{
			throw new ArgumentException("File name can not be empty.");
		}
		// The using block disposes the PST even if ExportFolderTree throws.
		using (PstFile pst = PstFile.OpenFile(path, false))
		{
			this.ExportFolderTree(pst, folders, option);
		}
	}

	public void ExportFolderTreeToStream(Stream stream, ImapFolderCollection folders, TraceFlags option)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new NotSupportedException("The stream can not read.");
		}
		// The stream is handed to PstFile.OpenStream; the using block disposes the PstFile wrapper
		// afterwards.
		using (PstFile pst = PstFile.OpenStream(stream, false))
		{
			this.ExportFolderTree(pst, folders, option);
		}
	}

	/// <summary>
	/// For each given IMAP folder, finds the PST folder with the same path and merges its messages
	/// into that IMAP folder. Unlike ExportPstRoot, it does not descend into subfolders unless the
	/// Recursive option is set.
	/// </summary>
	public void ExportFolderTree(PstFile pst, ImapFolderCollection folders, TraceFlags option)
	{
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		if (folders == null)
		{
			throw new ArgumentNullException("folders");
		}
		// An empty list returns before the current folder is read, so nothing is selected or
		// reselected.
		if (folders.Count == 0)
		{
			return;
		}
		ImapFolder imapFolder = this.GetCurrentFolder();
		try
		{
			foreach (ImapFolder folder in folders)
			{
				this.ImportPstFolderForImapFolder(pst, folder, option);
			}
		}
		finally
		{
			if (imapFolder != null)
			{
				this.SelectFolder(imapFolder.Name);
			}
		}
	}

	public MailMessage2 FetchMessageWithTimeout(string messageId, int timeout)
	{
		MailMessage2 result;
		// A false result from TryFetchMessage becomes an ImapException whose message gives the
		// timeout in milliseconds.
		if (!this.TryFetchMessage(messageId, timeout, out result))
		{
			throw new ImapException(string.Format("Fetch message timeout : {0} ms.", timeout));
		}
		return result;
	}

	public TaggedResponse SearchUniqueIds(string folderName)
	{
		return this.pch.GetAcl(folderName);
	}

	public TaggedResponse SearchByCriteria(string folderName, string uniqueId)
	{
		return this.pch.SetAcl(folderName, uniqueId);
	}

	/// <summary>
	/// Replaces pch with a new ImapClient2 bound to this instance, then normalizes the host by
	/// trimming it and sets the port to 143 when it is still 0.
	/// </summary>
	internal override void Initialize()
	{
		this.pch = new ImapClient2(this);
		if (!string.IsNullOrEmpty(this.khh))
		{
			this.khh = this.khh.Trim();
		}
		if (this.khi == 0)
		{
			this.khi = 143;
		}
	}

	/// <summary>
	/// Writes the query as XML under a Query root, reloads it into an XmlDocument, and builds the
	/// IMAP key text from the Query/Key node. If that node is missing, BuildSearchExpression
	/// receives null and throws.
	/// </summary>
	internal string BuildSearchKey(SearchQuery query)
	{
		string xpath = string.Format("{0}/{1}", "Query", "Key");
		XmlDocument xmlDocument = new XmlDocument();
		Stream stream = new MemoryStream();
		try
		{
			XmlWriter xmlWriter = XmlWriter.Create(stream);
			xmlWriter.WriteStartElement("Query");
			query.WriteXml(xmlWriter);
			// WriteEndDocument closes the Query element together with any elements WriteXml left
			// open.
			xmlWriter.WriteEndDocument();
			// The writer must be flushed before the stream is read back; otherwise buffered XML
			// would be missing from the loaded document.
			xmlWriter.Flush();
			// Rewinding is required because the stream position sits at the end after writing, and
			// Load reads from the current position.
			stream.Seek(0L, SeekOrigin.Begin);
			xmlDocument.Load(stream);
			xmlWriter.Close();
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
		// Trim removes the trailing space that each generated term carries, so for example "SEEN "
		// becomes "SEEN".
		return this.BuildSearchExpression(xmlDocument.SelectSingleNode(xpath)).Trim();
	}

	/// <summary>
	/// Fetches by UID on a second ImapClient2 with its own connection, so the main session stays
	/// untouched. The second client always logs in with a LoginCredential built from khk and khj,
	/// whatever useSsl is.
	/// </summary>
	private bool TryFetchMessage(string uniqueId, int timeout, out MailMessage2 message)
	{
		if (string.IsNullOrEmpty(uniqueId))
		{
			throw new ArgumentException("UniqueId of messageImpl is not specified.", "uniqueId");
		}
		// Zero and negative timeouts are rejected before any connection is made.
		if (timeout <= 0)
		{
			throw new ArgumentOutOfRangeException("fetchTimeout");
		}
		ImapClient2 client = new ImapClient2(this);
		client.lwv = this.GetAutoReconnect();
		client.__n5feceb66ffc86f38d952786c(this.khh, this.khi);
		client.lws = new LoginCredential(this.khk, this.khj);
		client.GetStream().gyg = client.lws;
		client.Initialize();
		// The main session's selected folder, if any, is also selected on the second client,
		// because UIDs are only meaningful within a folder.
		if (this.GetCurrentFolder() != null && !string.IsNullOrEmpty(this.GetCurrentFolder().Name))
		{
			client.GetFolder(this.GetCurrentFolder().Name);
		}
		bool result;
		try
		{
			message = client.FetchMessageDataByUid(uniqueId, timeout);
			result = true;
		}
		catch (ImapFetchFailedException ex)
		{
			// On a fetch failure, the message from the exception's GetContext is still handed back
			// through the out parameter, and the method returns false.
			message = ex.GetContext();
			result = false;
		}
		finally
		{
			// The second client is closed with the same call Disconnect uses, whether the fetch
			// succeeded or failed.
			client.__n19581e27de7ced00ff1ce50b();
		}
		return result;
	}

	private void OnPollTimer(object state)
	{
		// Later ticks see pollStarted already true and do nothing, so Poll runs only once per
		// instance.
		if (!this.pollStarted)
		{
			this.pollStarted = true;
			this.Poll();
		}
	}

	private void ConnectIfNeeded()
	{
		// Connects to khh and khi only when the EnsureConnected check would fail; an existing
		// connection is reused.
		if (!this.pch.__n4ec9599fc203d176a301536c())
		{
			this.pch.__n5feceb66ffc86f38d952786c(this.khh, this.khi);
		}
	}

	private void Poll()
	{
		// Every exception thrown by the poll call is caught and ignored.
		try
		{
			this.pch.__n4a44dc15364204a80fe80e90();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Recursively turns a query XML node into IMAP search text. A node with a Disjunction
	/// attribute becomes a parenthesized group of its children, a node with a Name attribute
	/// becomes one condition followed by a space, and any other node yields an empty string.
	/// </summary>
	private string BuildSearchExpression(XmlNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("xmlQuery");
		}
		string text = string.Empty;
		if (node.Attributes == null)
		{
			return text;
		}
		if (node.Attributes["Disjunction"] != null)
		{
			string text3 = node.Attributes["Disjunction"].Value;
			text += "(";
			// With "And", the child terms are simply joined. For example, children producing "FROM
			// \"a\" " and "SEEN " give "(FROM \"a\" SEEN) ".
			if (text3 == "And")
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					text += this.BuildSearchExpression(childNode);
				}
			}
			else if (text3 == "Or")
			{
				// With "Or", the group starts with OR, so the same two children give "(OR FROM
				// \"a\" SEEN) ". Any other Disjunction value produces "() ".
				text += "OR ";
				foreach (XmlNode childNode2 in node.ChildNodes)
				{
					text += this.BuildSearchExpression(childNode2);
				}
			}
			// Trimming drops the last child's trailing space before the closing parenthesis, and
			// the result again ends in a space for the parent.
			text = string.Format("{0}) ", text.Trim());
		}
		else if (node.Attributes["Name"] != null)
		{
			string condition = this.BuildSearchCondition(node);
			if (string.IsNullOrEmpty(condition))
			{
				// BuildSearchCondition returns an empty string for an empty Name or Operator and
				// for flag fields with a non-"=" operator; those cases end here.
				throw new InvalidOperationException("Invalid operation to create the search key");
			}
			text += string.Format("{0} ", condition);
		}
		return text;
	}

	private void ApplyCredentials()
	{
		// Without SSL and with both user name and password set, a LoginCredential is used.
		// Otherwise an OAuth2Credential is set when khk and khm are both non-null, and if neither
		// case applies nothing is set.
		if (!this.GetUseSsl() && this.khk != null && this.khj != null)
		{
			this.pch.__n5feceb66ffc86f38d952786c(new LoginCredential(this.khk, this.khj));
			return;
		}
		if (this.khk != null && this.khm != null)
		{
			this.pch.__n5feceb66ffc86f38d952786c(new OAuth2Credential(this.khk, this.khm));
		}
	}

	private void EnsureConnected()
	{
		// Checks the connection only; it neither connects nor logs in.
		if (!this.pch.__n4ec9599fc203d176a301536c())
		{
			throw new InvalidOperationException("No connection.");
		}
	}

	private void LoginIfNeeded()
	{
		this.EnsureConnected();
		// Returns early when pch.IsConnected reports true, so repeated Connect calls do not log in
		// again.
		if (this.pch.IsConnected())
		{
			return;
		}
		if (this.pch.__n4523540f1504cd17100c4835() == null)
		{
			this.ApplyCredentials();
		}
		// Unlike Authenticate, the credential is copied into the stream every time, and a null lws
		// is not rejected here.
		this.pch.GetStream().gyg = this.pch.lws;
		this.pch.Initialize();
	}

	/// <summary>
	/// Turns one leaf node into an IMAP search term. The Name, Operator and Value attributes must
	/// all be present, and each missing one throws ArgumentNullException, while an empty Name or
	/// Operator returns an empty string.
	/// </summary>
	private string BuildSearchCondition(XmlNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("node");
		}
		if (node.Attributes == null)
		{
			return string.Empty;
		}
		if (node.Attributes["Name"] == null)
		{
			throw new ArgumentNullException("node");
		}
		string fieldName = node.Attributes["Name"].Value;
		if (node.Attributes["Operator"] == null)
		{
			throw new ArgumentNullException("node");
		}
		string operatorName = node.Attributes["Operator"].Value;
		if (node.Attributes["Value"] == null)
		{
			throw new ArgumentNullException("node");
		}
		string value = node.Attributes["Value"].Value;
		if (string.IsNullOrEmpty(fieldName) || string.IsNullOrEmpty(operatorName))
		{
			return string.Empty;
		}
		// The name-to-case map is built once and cached in NameIdMaps.NameIdMap25. Lookups are
		// case-sensitive, so "subject" is not found and falls through to the Header check.
		if (NameIdMaps.NameIdMap25 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
			dictionary.Add("To", 0);
			dictionary.Add("Text", 1);
			dictionary.Add("Bcc", 2);
			dictionary.Add("Body", 3);
			dictionary.Add("Cc", 4);
			dictionary.Add("From", 5);
			dictionary.Add("Subject", 6);
			dictionary.Add("InternalDate", 7);
			dictionary.Add("SentDate", 8);
			dictionary.Add("IsAnswered", 9);
			dictionary.Add("Seen", 10);
			dictionary.Add("IsFlagged", 11);
			dictionary.Add("IsDraft", 12);
			dictionary.Add("IsDeleted", 13);
			dictionary.Add("IsRecent", 14);
			dictionary.Add("Old", 15);
			dictionary.Add("New", 16);
			dictionary.Add("MessageSize", 17);
			NameIdMaps.NameIdMap25 = dictionary;
		}
		int num;
		if (NameIdMaps.NameIdMap25.TryGetValue(fieldName, out num))
		{
			switch (num)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				// Text fields support only Contains and NotContains. Name "Subject", Value "hi"
				// gives SUBJECT "hi", or NOT SUBJECT "hi". Value is inserted between quotes
				// exactly as given.
				if (operatorName == "Contains")
				{
					return string.Format("{0} \"{1}\"", fieldName.ToUpper(), value);
				}
				if (operatorName == "NotContains")
				{
					return string.Format("{2} {0} \"{1}\"", fieldName.ToUpper(), value, "NOT");
				}
				throw new NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for text fields", operatorName));
			// InternalDate maps = to ON, < to BEFORE, >= to SINCE and != to NOT ON. Value is
			// emitted verbatim, so it must already be a date string in the form the server
			// accepts.
			case 7:
				if (operatorName == "=")
				{
					return string.Format("{1} {0}", value, "ON");
				}
				if (operatorName == "<")
				{
					return string.Format("{1} {0}", value, "BEFORE");
				}
				if (operatorName == ">=")
				{
					return string.Format("{1} {0}", value, "SINCE");
				}
				if (operatorName == "!=")
				{
					return string.Format("{1} {2} {0}", value, "NOT", "ON");
				}
				throw new NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for date fields", operatorName));
			// SentDate uses the SENT forms of the same four operators, for example "SENTBEFORE
			// value".
			case 8:
				if (operatorName == "=")
				{
					return string.Format("{1} {0}", value, "SENTON");
				}
				if (operatorName == "<")
				{
					return string.Format("{1} {0}", value, "SENTBEFORE");
				}
				if (operatorName == ">=")
				{
					return string.Format("{1} {0}", value, "SENTSINCE");
				}
				if (operatorName == "!=")
				{
					return string.Format("{1} {2} {0}", value, "NOT", "SENTON");
				}
				throw new NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for date fields", operatorName));
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
				// Flag fields accept only "="; any other operator returns an empty string, which
				// BuildSearchExpression turns into InvalidOperationException.
				if (!(operatorName == "="))
				{
					return string.Empty;
				}
				// Only the exact string "True" selects the flag itself. For Seen, "True" gives
				// SEEN, and any other value, including "true", gives UNSEEN.
				if (value == "True")
				{
					return fieldName.ToUpper();
				}
				return string.Format("UN{0}", fieldName.ToUpper());
			case 14:
			case 15:
			case 16:
				if (!(operatorName == "="))
				{
					return string.Empty;
				}
				if (value == "True")
				{
					return fieldName.ToUpper();
				}
				// These flags are negated with NOT instead of an UN prefix, so Old with "False"
				// gives "NOT OLD".
				return string.Format("{1} {0}", fieldName.ToUpper(), "NOT");
			// MessageSize supports only < (SMALLER value) and > (LARGER value); other operators,
			// such as "=", throw NotSupportedException.
			case 17:
				if (operatorName == "<")
				{
					return string.Format("{1} {0}", value, "SMALLER");
				}
				if (operatorName == ">")
				{
					return string.Format("{1} {0}", value, "LARGER");
				}
				throw new NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for integer fields", operatorName));
			}
		}
		// Every mapped case returns or throws, so only names missing from the map get here, and
		// they must have the form "Header:X" with operator "=".
		if (!fieldName.StartsWith("Header:") || !(operatorName == "="))
		{
			throw new NotSupportedException(string.Format("Imap protocol does not support \"{0}\" as field name", fieldName));
		}
		// Only the segment after the first colon is used. "Header:X-Mailer" with value "v" gives
		// HEADER "X-Mailer" "v", and "Header:A:B" keeps only "A".
		return string.Format("{2} \"{0}\" \"{1}\"", fieldName.Split(new char[] { ':' })[1], value, "HEADER");
	}

	private void WriteFoldersToPst(ImapFolderCollection folders, PstFile pst, SubscriptionFlags options)
	{
		if (folders == null)
		{
			throw new ArgumentNullException("folders");
		}
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		if (folders.Count == 0)
		{
			return;
		}
		// With subfolders included, the list is copied first, because WriteFolderToPst appends
		// child folders to it and the caller's collection must stay unchanged.
		if ((options & SubscriptionFlags.IncludeSubFolders) == SubscriptionFlags.IncludeSubFolders)
		{
			ImapFolderCollection imapFolderCollection = new ImapFolderCollection(null);
			foreach (ImapFolder folder in folders)
			{
				imapFolderCollection.Add(folder);
			}
			folders = imapFolderCollection;
		}
		ImapFolder imapFolder = this.GetCurrentFolder();
		try
		{
			// folders.Count is read again on every iteration, so child folders appended during the
			// loop are processed in the same pass, one level after another.
			for (int i = 0; i < folders.Count; i++)
			{
				this.WriteFolderToPst(folders, i, pst, options);
			}
		}
		finally
		{
			if (imapFolder != null)
			{
				// Writing selects each folder it copies, so the folder that was current before is
				// selected again at the end.
				this.SelectFolder(imapFolder.Name);
			}
		}
	}

	private void WriteFolderToPst(ImapFolderCollection folders, int folderIndex, PstFile pst, SubscriptionFlags options)
	{
		if (folders == null)
		{
			throw new ArgumentNullException("folders");
		}
		if (folderIndex < 0 || folderIndex >= folders.Count)
		{
			throw new ArgumentOutOfRangeException("folderIndex");
		}
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		// A name already seen earlier in the list, compared case-insensitively, is skipped, so a
		// folder reached twice through subfolder expansion is written only once.
		for (int j = 0; j < folderIndex; j++)
		{
			if (folders[j].Name.Equals(folders[folderIndex].Name, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}
		}
		ImapFolder imapFolder = folders[folderIndex];
		// When the folder reports no hierarchy delimiter, "/" is assumed.
		string text = string.IsNullOrEmpty(imapFolder.Delimiter) ? "/" : imapFolder.Delimiter;
		// The delimiter is escaped because it is used as a regex. With "." unescaped, "Inbox.Work"
		// would split on every character; escaped, it gives "Inbox" and "Work".
		string pattern = Regex.Escape(text);
		string[] parts = Regex.Split(imapFolder.Name, pattern);
		OutlookFolder outlookFolder = pst.RootFolder();
		// Walks down from the PST root, creating any missing level. For example, "Inbox/Work" ends
		// up as folder Work inside folder Inbox.
		foreach (string part in parts)
		{
			OutlookFolder outlookFolder2 = outlookFolder.GetSubFolder(part);
			if (outlookFolder2 == null)
			{
				outlookFolder2 = outlookFolder.AddFolder(part);
			}
			outlookFolder = outlookFolder2;
		}
		// Folders that cannot be selected become empty PST folders, but their subfolders are still
		// expanded below.
		if (imapFolder.Selectable)
		{
			this.SelectFolder(imapFolder.Name);
			ImapMessageCollection messages = this.ListMessages();
			foreach (ImapMessage message in messages)
			{
				// Each message is fetched in full by sequence number and converted before being
				// added to the PST folder.
				outlookFolder.AddMessage(OutlookMessage2.ParseMessageWithOptions(this.FetchMessage(message.SequenceNumber), ResultOrder.Unicode));
			}
		}
		if ((options & SubscriptionFlags.IncludeSubFolders) != SubscriptionFlags.IncludeSubFolders)
		{
			return;
		}
		// Child folders are appended to the shared list rather than written here;
		// WriteFoldersToPst's loop reaches them later.
		ImapFolderCollection subFolders = this.ListSubFolders(imapFolder.Name);
		foreach (ImapFolder subFolder in subFolders)
		{
			folders.Add(subFolder);
		}
	}

	/// <summary>
	/// Finds or creates the IMAP folder that matches a PST folder under the given parent, then
	/// merges its content. It always passes includeSubFolders true, so the whole PST subtree is
	/// mirrored.
	/// </summary>
	private void ImportPstFolder(PstFile pst, OutlookFolder outlookFolder, ImapFolder parentFolder, TraceFlags option)
	{
		string text = string.Empty;
		ImapFolder imapFolder = null;
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		if (outlookFolder == null)
		{
			throw new ArgumentNullException("pstOutlookFolder");
		}
		if (parentFolder == null)
		{
			text = string.Empty;
		}
		else
		{
			// The prefix is the parent name plus its delimiter. Parent "Inbox" with "/" and PST
			// folder "Work" gives the prefix "Inbox/" and the full name "Inbox/Work".
			text = string.Format("{0}{1}", parentFolder.Name, parentFolder.Delimiter);
		}
		imapFolder = this.pch.GetFolderByPath(text, outlookFolder.Name);
		if (imapFolder == null)
		{
			this.CreateFolder(string.Format("{0}{1}", text, outlookFolder.Name));
			// After creating the folder, it is looked up again so the ImapFolder carries the
			// server's own name and delimiter.
			imapFolder = this.pch.GetFolderByPath(text, outlookFolder.Name);
		}
		this.ImportPstFolderContents(pst, outlookFolder, imapFolder, option, true);
	}

	/// <summary>
	/// Merges one PST folder into one IMAP folder: it optionally deletes extra IMAP subfolders,
	/// optionally recurses, appends PST messages with no match on the server, and optionally flags
	/// server messages with no match in the PST.
	/// </summary>
	private void ImportPstFolderContents(PstFile pst, OutlookFolder outlookFolder, ImapFolder imapFolder, TraceFlags option, bool includeSubFolders)
	{
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		if (outlookFolder == null)
		{
			throw new ArgumentNullException("pstOutlookFolder");
		}
		OutlookFolderCollection subFolders = outlookFolder.GetSubFolders();
		if ((option & TraceFlags.SyncFolders) == TraceFlags.SyncFolders)
		{
			ImapFolderCollection imapFolders = this.ListSubFolders(imapFolder.Name);
			// With SyncFolders, IMAP child folders with no PST child of the same name are deleted
			// before any recursion.
			this.DeleteUnmatchedFolders(subFolders, imapFolders, imapFolder.Name);
		}
		// Recursion runs before this folder is selected, because each recursive call selects its
		// own folder.
		if (includeSubFolders || (option & TraceFlags.Recursive) == TraceFlags.Recursive)
		{
			foreach (OutlookFolder subFolder in subFolders)
			{
				this.ImportPstFolder(pst, subFolder, imapFolder, option);
			}
		}
		ComponentCollection pstMessages = outlookFolder.GetMessageCollection();
		// The folder is selected only now, since the listing that follows must come from this
		// folder and not from one selected during recursion.
		this.SelectFolder(imapFolder.Name);
		ImapMessageCollection imapMessages = this.ListMessages();
		foreach (MsgMessage msgMessage in pstMessages)
		{
			bool found = false;
			OutlookMessage2 outlookMessage = pst.GetMessage(msgMessage);
			foreach (ImapMessage imapMessage in imapMessages)
			{
				if (!imapMessage.Subject.Equals(outlookMessage.__nb17ef6d19c7a5b1ee83b907c()))
				{
					continue;
				}
				DateTime dateTime = imapMessage.Date;
				// A pair matches when the subjects are equal and the dates agree in UTC. An IMAP
				// message whose Date is DateTime.MinValue matches any PST message with the same
				// subject.
				if (dateTime.ToUniversalTime() == outlookMessage.GetSentTime().ToUniversalTime() || imapMessage.Date == DateTime.MinValue)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				// Unmatched PST messages are converted by the handler registered for their message
				// class and appended with the Seen flag.
				this.ReadMessageFromFolder(imapFolder.Name, MessageClassRegistry.GetInstance().FindHandler(outlookMessage.GetMessageClass()).Convert(outlookMessage));
			}
		}
		// Without SyncMessages, nothing is ever removed from the server.
		if ((option & TraceFlags.SyncMessages) != TraceFlags.SyncMessages)
		{
			return;
		}
		foreach (ImapMessage imapMessage in imapMessages)
		{
			bool found = false;
			foreach (MsgMessage msgMessage in pstMessages)
			{
				OutlookMessage2 outlookMessage = pst.GetMessage(msgMessage);
				if (!imapMessage.Subject.Equals(outlookMessage.__nb17ef6d19c7a5b1ee83b907c()))
				{
					continue;
				}
				DateTime dateTime = imapMessage.Date;
				if (dateTime.ToUniversalTime() == outlookMessage.GetSentTime().ToUniversalTime() || imapMessage.Date == DateTime.MinValue)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				// Server messages with no PST counterpart are only flagged Deleted by UID; no
				// expunge is issued here.
				this.MarkAsDeletedByUniqueId(imapMessage.UniqueId);
			}
		}
	}

	private void ImportPstFolderForImapFolder(PstFile pst, ImapFolder imapFolder, TraceFlags option)
	{
		if (pst == null)
		{
			throw new ArgumentNullException("pst");
		}
		// Splits the IMAP name on its delimiter, with "/" as the default, to find the matching
		// path under the PST root.
		string delimiter = string.IsNullOrEmpty(imapFolder.Delimiter) ? "/" : imapFolder.Delimiter;
		string[] array = Regex.Split(imapFolder.Name, Regex.Escape(delimiter));
		OutlookFolder outlookFolder = pst.RootFolder();
		foreach (string subFolder in array)
		{
			outlookFolder = outlookFolder.GetSubFolder(subFolder);
			if (outlookFolder == null)
			{
				// If any level of the path is missing in the PST, this folder is skipped without
				// an error.
				return;
			}
		}
		// includeSubFolders is false here, so subfolders are processed only when the Recursive
		// option is set.
		this.ImportPstFolderContents(pst, outlookFolder, imapFolder, option, false);
	}

	/// <summary>
	/// Deletes every IMAP folder in imapFolders whose name is not parentName plus its delimiter
	/// plus the name of some PST folder. For example, with parent "Inbox" and "/", "Inbox/Work" is
	/// kept when a PST folder "Work" exists.
	/// </summary>
	private void DeleteUnmatchedFolders(OutlookFolderCollection outlookFolders, ImapFolderCollection imapFolders, string parentName)
	{
		for (int i = 0; i < imapFolders.Count; i++)
		{
			bool found = false;
			foreach (OutlookFolder current in outlookFolders)
			{
				string text = string.Format("{0}{1}{2}", parentName, imapFolders[i].Delimiter, current.Name);
				// The comparison is exact and case-sensitive, so "Inbox/work" does not match a PST
				// folder named "Work" and is deleted.
				if (imapFolders[i].Name.Equals(text))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				this.DeleteFolder(imapFolders[i].Name);
			}
		}
	}

	/// <summary>
	/// These delegate types exist so that each Begin method can use BeginInvoke. Each End method
	/// must cast to the exact delegate type its Begin method created, even where two types share a
	/// signature.
	/// </summary>
	private delegate void StringAction(string value);

	private delegate void SequenceAction(int sequenceNumber);

	private delegate int CountFunc(string name);

	private delegate void SequenceSeenAction(int sequenceNumber);

	private delegate void BoolAction(bool value);

	private delegate void SelectAction(string folderName, bool force);

	private delegate void WriteStreamAction(int sequenceNumber, Stream output);

	private delegate MailMessage2 FetchFunc(int sequenceNumber);

	private delegate void SequenceUnmarkAction(int sequenceNumber);

	private delegate void LoginAction();

	private delegate void FolderNameAction(string folderName);

	private delegate void ConnectAction();

	private delegate void LogoutAction();

	private delegate ImapFolder FolderFunc(string name);

	private delegate void SequenceDeleteAction(int sequenceNumber);

	private delegate void CloseAction();

	private delegate ImapMessageCollection MessageSearchFunc(string searchKey);

	private delegate void SubscribeAction(string name);

	private delegate ImapMessageCollection ListMessagesFunc();

	/// <summary>
	/// IMAP search keywords kept as named constants.
	/// </summary>
	private static class SearchKeywords
	{
		internal const string All = "ALL";

		internal const string Answered = "ANSWERED";

		internal const string Bcc = "BCC";

		internal const string Before = "BEFORE";

		internal const string Body = "BODY";

		internal const string Cc = "Cc";

		internal const string Deleted = "DELETED";

		internal const string Draft = "DRAFT";

		internal const string Flagged = "FLAGGED";

		internal const string From = "FROM";

		internal const string Header = "HEADER";

		internal const string Keyword = "KEYWORD";

		internal const string Larger = "LARGER";

		internal const string New = "NEW";

		internal const string Not = "NOT";

		internal const string Old = "OLD";

		internal const string On = "ON";

		internal const string Or = "OR";

		internal const string Recent = "RECENT";

		internal const string Seen = "SEEN";

		internal const string SentBefore = "SENTBEFORE";

		internal const string SentOn = "SENTON";

		internal const string SentSince = "SENTSINCE";

		internal const string Since = "SINCE";

		internal const string Smaller = "SMALLER";

		internal const string Subject = "SUBJECT";

		internal const string Text = "TEXT";

		internal const string To = "TO";

		internal const string Uid = "UID";

		internal const string Unanswered = "UNANSWERED";

		internal const string Undeleted = "UNDELETED";

		internal const string Undraft = "UNDRAFT";

		internal const string Unflagged = "UNFLAGGED";

		internal const string Unkeyword = "UNKEYWORD";

		internal const string Unseen = "UNSEEN";
	}

	/// <summary>
	/// Parameterless void delegate shared by Disconnect and Expunge for their Begin and End pairs.
	/// </summary>
	private delegate void DisconnectAction();

	/// <summary>
	/// Delegate returning the folder collection, used by BeginListFolders and EndListFolders.
	/// </summary>
	private delegate ImapFolderCollection ListFoldersFunc();

	/// <summary>
	/// Delegate carrying the old and new names, used by BeginRenameFolder and EndRenameFolder.
	/// </summary>
	private delegate void RenameAction(string name, string newName);

	/// <summary>
	/// Delegate carrying a sequence number and a target folder name, used by BeginMoveMessage and
	/// EndMoveMessage.
	/// </summary>
	private delegate void MoveAction(int sequenceNumber, string folderName);
}
