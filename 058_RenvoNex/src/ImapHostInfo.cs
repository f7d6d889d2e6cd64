internal sealed partial class ImapHostInfo : MailTransport2 {
    private const int DefaultPort = 143;
    private bool timedOut;
    private RenvoNex.IMap.ImapFolder selectedFolder;
    private bool useSsl;
    /// <summary>
    /// Runs Connect on a thread-pool thread through the delegate's BeginInvoke and returns the
    /// handle the caller later passes to EndConnect. Every Begin method below follows this pattern,
    /// each with its own private delegate type.
    /// </summary>
    public System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state) {
        return new ConnectDelegate(Connect).BeginInvoke(callback, state);
    }
    /// <summary>
    /// Casts the handle back to the remoting AsyncResult to recover the delegate that started the
    /// call, then calls EndInvoke. EndInvoke waits for the call to finish and rethrows any
    /// exception it raised. Each End method must get the handle from its own Begin method; a handle
    /// from another method fails the delegate cast.
    /// </summary>
    public void EndConnect(System.IAsyncResult result) {
        ((ConnectDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginCopyBySequenceNumber(int sequenceNumber, string folderName, System.AsyncCallback callback, object state) {
        return new StoreMessageDelegate(CopyBySequenceNumber).BeginInvoke(sequenceNumber, folderName, callback, state);
    }
    public void EndCopyBySequenceNumber(System.IAsyncResult result) {
        ((StoreMessageDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginCreateFolder(string folderName, System.AsyncCallback callback, object state) {
        return new FolderNameDelegate(CreateFolder).BeginInvoke(folderName, callback, state);
    }
    public void EndCreateFolder(System.IAsyncResult result) {
        ((FolderNameDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginDeleteFolder(string folderName, System.AsyncCallback callback, object state) {
        return new FolderNameDelegate(DeleteFolder).BeginInvoke(folderName, callback, state);
    }
    public void EndDeleteFolder(System.IAsyncResult result) {
        ((FolderNameDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginDeleteBySequenceNumber(int sequenceNumber, System.AsyncCallback callback, object state) {
        return new SequenceDelegate(DeleteBySequenceNumber).BeginInvoke(sequenceNumber, callback, state);
    }
    public void EndDeleteBySequenceNumber(System.IAsyncResult result) {
        ((SequenceDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginMarkSeenBySequenceNumber(int sequenceNumber, System.AsyncCallback callback, object state) {
        return new SequenceNumberDelegate(MarkSeenBySequenceNumber).BeginInvoke(sequenceNumber, callback, state);
    }
    public void EndMarkSeenBySequenceNumber(System.IAsyncResult result) {
        ((SequenceNumberDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    /// <summary>
    /// The disconnect pair runs Dispose9, so it swallows the same InvalidOperationException and
    /// ImapException cases that Dispose9 does.
    /// </summary>
    public System.IAsyncResult BeginDisconnect(System.AsyncCallback callback, object state) {
        return new NoArgDelegate(Dispose9).BeginInvoke(callback, state);
    }
    public void EndDisconnect(System.IAsyncResult result) {
        ((NoArgDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginExpungeFolder(System.AsyncCallback callback, object state) {
        return new NoArgDelegate(ExpungeFolder).BeginInvoke(callback, state);
    }
    public void EndExpungeFolder(System.IAsyncResult result) {
        ((NoArgDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginGetMessageData(int sequenceNumber, System.AsyncCallback callback, object state) {
        return new FetchMessageDelegate(GetMessageData).BeginInvoke(sequenceNumber, callback, state);
    }
    /// <summary>
    /// Returns the message produced by GetMessageData, or rethrows what it threw on the worker
    /// thread.
    /// </summary>
    public EmailMessage EndGetMessageData(System.IAsyncResult result) {
        return ((FetchMessageDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginGetFolder(string folderName, System.AsyncCallback callback, object state) {
        return new GetFolderDelegate(GetFolder).BeginInvoke(folderName, callback, state);
    }
    public System.IAsyncResult BeginGetMessageCount(string folderName, System.AsyncCallback callback, object state) {
        return new GetCountDelegate(GetMessageCount).BeginInvoke(folderName, callback, state);
    }
    public System.IAsyncResult BeginGetFolders(System.AsyncCallback callback, object state) {
        return new GetFoldersDelegate(GetFolders).BeginInvoke(callback, state);
    }
    public RenvoNex.IMap.ImapFolder EndGetFolder(System.IAsyncResult result) {
        return ((GetFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public int EndGetMessageCount(System.IAsyncResult result) {
        return ((GetCountDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public RenvoNex.IMap.ImapFolderCollection EndGetFolders(System.IAsyncResult result) {
        return ((GetFoldersDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginGetAllMessages(System.AsyncCallback callback, object state) {
        return new GetMessagesDelegate(GetAllMessages).BeginInvoke(callback, state);
    }
    public RenvoNex.IMap.ImapMessageCollection EndGetAllMessages(System.IAsyncResult result) {
        return ((GetMessagesDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginSearchMessages(string query, System.AsyncCallback callback, object state) {
        return new GetMessagesByQueryDelegate(SearchMessages).BeginInvoke(query, callback, state);
    }
    public RenvoNex.IMap.ImapMessageCollection EndSearchMessages(System.IAsyncResult result) {
        return ((GetMessagesByQueryDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    /// <summary>
    /// The login pair runs Login through a parameterless delegate, so it keeps Login's rule that a
    /// connection must already be open.
    /// </summary>
    public System.IAsyncResult BeginLogin(System.AsyncCallback callback, object state) {
        return new DisconnectDelegate(Login).BeginInvoke(callback, state);
    }
    public void EndLogin(System.IAsyncResult result) {
        ((DisconnectDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginRenameFolder(string folderName, string newName, System.AsyncCallback callback, object state) {
        return new RenameFolderDelegate(RenameFolder).BeginInvoke(folderName, newName, callback, state);
    }
    public void EndRenameFolder(System.IAsyncResult result) {
        ((RenameFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginExpunge(System.AsyncCallback callback, object state) {
        return new NoArgFolderDelegate(Expunge).BeginInvoke(callback, state);
    }
    public void EndExpunge(System.IAsyncResult result) {
        ((NoArgFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    /// <summary>
    /// The output stream is written on the worker thread, so the caller should not touch it until
    /// EndSaveMessageToStream returns.
    /// </summary>
    public System.IAsyncResult BeginSaveMessageToStream(int sequenceNumber, System.IO.Stream output, System.AsyncCallback callback, object state) {
        return new WriteStreamDelegate(SaveMessageToStream).BeginInvoke(sequenceNumber, output, callback, state);
    }
    public void EndSaveMessageToStream(System.IAsyncResult result) {
        ((WriteStreamDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginSelectFolder(string folderName, bool readOnly, System.AsyncCallback callback, object state) {
        return new SelectFolderDelegate(SelectFolder).BeginInvoke(folderName, readOnly, callback, state);
    }
    public void EndSelectFolder(System.IAsyncResult result) {
        ((SelectFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginCreateFolderAndSelect(string folderName, System.AsyncCallback callback, object state) {
        return new DeleteFolderDelegate(CreateFolderAndSelect).BeginInvoke(folderName, callback, state);
    }
    public void EndCreateFolderAndSelect(System.IAsyncResult result) {
        ((DeleteFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginMarkDeletedBySequenceNumber(int sequenceNumber, System.AsyncCallback callback, object state) {
        return new ExpungeDelegate(MarkDeletedBySequenceNumber).BeginInvoke(sequenceNumber, callback, state);
    }
    public void EndMarkDeletedBySequenceNumber(System.IAsyncResult result) {
        ((ExpungeDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginMarkFlaggedBySequenceNumber(int sequenceNumber, System.AsyncCallback callback, object state) {
        return new StoreFlagsDelegate(MarkFlaggedBySequenceNumber).BeginInvoke(sequenceNumber, callback, state);
    }
    public void EndMarkFlaggedBySequenceNumber(System.IAsyncResult result) {
        ((StoreFlagsDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginCloseFolder(System.AsyncCallback callback, object state) {
        return new ExpungeAllDelegate(CloseFolder).BeginInvoke(callback, state);
    }
    public void EndCloseFolder(System.IAsyncResult result) {
        ((ExpungeAllDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    public System.IAsyncResult BeginDeleteFolderByName(string folderName, System.AsyncCallback callback, object state) {
        return new CreateFolderDelegate(DeleteFolderByName).BeginInvoke(folderName, callback, state);
    }
    public void EndDeleteFolderByName(System.IAsyncResult result) {
        ((CreateFolderDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
    }
    /// <summary>
    /// Only this constructor calls InitializeDefaults; the others rely on the base constructor they
    /// chain to.
    /// </summary>
    public ImapHostInfo() {
        InitializeDefaults();
    }
    public ImapHostInfo(string host) : base(host) {
    }
    public ImapHostInfo(string host, int port) : base(host, port) {
    }
    /// <summary>
    /// ApplyCredentials runs after the base constructor has stored the user name and password,
    /// because it reads those values to build the session credentials.
    /// </summary>
    public ImapHostInfo(string host, string userName, string password) : base(host, userName, password) {
        ApplyCredentials();
    }
    /// <summary>
    /// UseSsl must run before ApplyCredentials, because ApplyCredentials reads the flag to choose
    /// between password and token credentials.
    /// </summary>
    public ImapHostInfo(string host, string userName, string password, bool ssl) : base(host, userName, password, ssl) {
        UseSsl(ssl);
        ApplyCredentials();
    }
    public ImapHostInfo(string host, int port, string userName, string password) : base(host, port, userName, password) {
        ApplyCredentials();
    }
    public ImapHostInfo(string host, int port, string userName, string password, bool ssl) : base(host, port, userName, password, ssl) {
        UseSsl(ssl);
        ApplyCredentials();
    }
    /// <summary>
    /// The callback is set on the session after the credentials are applied. This overload passes
    /// no ssl flag, so useSsl stays false and a user name and password pair is used.
    /// </summary>
    public ImapHostInfo(string host, int port, string userName, string password, System.Net.Security.RemoteCertificateValidationCallback validationCallback) : base(host, port, userName, password) {
        ApplyCredentials();
        session.CertificateValidationCallback = validationCallback;
    }
    public RenvoNex.IMap.ImapFolder CurrentFolder() {
        return selectedFolder;
    }
    /// <summary>
    /// Returns the stored host as it stands; Host2 and InitializeSession keep it trimmed.
    /// </summary>
    public override string Host() {
        return HostValue;
    }
    /// <summary>
    /// Rejects a change while EnableSsl() reports true, and rejects null or empty values. The value
    /// is stored trimmed, so "  mail  " becomes "mail". A value made only of spaces passes the
    /// length check and is stored as an empty string.
    /// </summary>
    public override void Host2(string value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        } else if (value == null) {
            throw new System.ArgumentNullException("value");
        } else if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        HostValue = value.Trim();
    }
    public override int Port2() {
        return PortValue;
    }
    /// <summary>
    /// Accepts 0 through 65535 inclusive. A 0 stored here is replaced with DefaultPort only when
    /// InitializeSession runs.
    /// </summary>
    public override void Port(int value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        } else if (value < 0 || value > 65535) {
            throw new System.ArgumentOutOfRangeException("port");
        }
        PortValue = value;
    }
    public bool GetUseSsl() {
        return useSsl;
    }
    public void UseSsl(bool value) {
        useSsl = value;
    }
    public override string UserName2() {
        return PasswordValue;
    }
    /// <summary>
    /// After storing the value, the session credentials are cleared. The next EnsureLoggedIn or
    /// Login then finds none and rebuilds them through ApplyCredentials from the current stored
    /// values.
    /// </summary>
    public override void UserName3(string value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        } else if (value == null) {
            throw new System.ArgumentNullException("value");
        } else if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        PasswordValue = value;
        session.SetCredentials(null);
    }
    public override string Password2() {
        return UserNameValue;
    }
    /// <summary>
    /// Like UserName3, clearing the session credentials makes the next login rebuild them from the
    /// stored values.
    /// </summary>
    public override void Password(string value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        } else if (value == null) {
            throw new System.ArgumentNullException("value");
        } else if (value.Length == 0) {
            throw new System.ArgumentException("This property can not be an empty string.", "value");
        }
        UserNameValue = value;
        session.SetCredentials(null);
    }
    public int GetTimeout() {
        return session.GetTimeout();
    }
    /// <summary>
    /// Rejects negative values; 0 is passed to the session unchanged.
    /// </summary>
    public void Timeout(int value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        } else if (value < 0) {
            throw new System.ArgumentOutOfRangeException("value");
        }
        session.SetTimeout(value);
    }
    public bool GetIsSecure() {
        return session.GetSecure();
    }
    /// <summary>
    /// Unlike the other setters, it has no EnableSsl() guard.
    /// </summary>
    public void IsSecure(bool value) {
        session.SetSecure(value);
    }
    public RenvoNex.Implementation.Imap.ImapSecurityMode GetSecurityMode() {
        return session.SecurityMode();
    }
    public void SecurityMode(RenvoNex.Implementation.Imap.ImapSecurityMode value) {
        session.SetSecurityMode(value);
    }
    internal Channel GetCredentials() {
        return session.GetCredentials();
    }
    /// <summary>
    /// Guarded like the other setters. A null value leaves the session without credentials, so the
    /// next login builds them again through ApplyCredentials.
    /// </summary>
    internal void Credentials(Channel value) {
        if (EnableSsl()) {
            throw new System.InvalidOperationException("Invalid operation while a message is being sent.");
        }
        session.SetCredentials(value);
    }
    private System.Security.Cryptography.X509Certificates.X509CertificateCollection GetClientCertificates() {
        return session.GetClientCertificates();
    }
    /// <summary>
    /// OpenConnection must come first: EnsureLoggedIn begins with RequireConnection, which throws
    /// when no connection is open. Calling this twice does not reopen, because OpenConnection skips
    /// an open session.
    /// </summary>
    public void Connect() {
        OpenConnection();
        EnsureLoggedIn();
    }
    /// <summary>
    /// Same as Connect, but the login step is skipped when login is false. This leaves a connection
    /// on which RequireConnection passes but no credentials were applied.
    /// </summary>
    public void SetConnected(bool login) {
        OpenConnection();
        if (login) {
            EnsureLoggedIn();
        }
    }
    public void Authenticate(ImapAuthenticationType authenticationType) {
        Login();
    }
    /// <summary>
    /// This method throws InvalidOperationException when no connection is open. When
    /// session.IsConnected() is false and the session has no credentials, it builds them and copies
    /// the login credentials to the engine. It throws ImapException when the engine still has none,
    /// then calls session.Disconnect. Unlike EnsureLoggedIn, it copies credentials to the engine
    /// only when the session had none.
    /// </summary>
    public void Login() {
        RequireConnection();
        if (!session.IsConnected()) {
            if (session.GetCredentials() == null) {
                ApplyCredentials();
                session.Engine.Credentials = session.LoginCredentials;
            }
            if (session.Engine.Credentials == null) {
                throw new ImapException("Authentication failed");
            }
            session.Disconnect();
        }
    }
    /// <summary>
    /// Discards the folder and returns only whether the lookup succeeded.
    /// </summary>
    public bool TryGetFolder(string folderName) {
        RenvoNex.IMap.ImapFolder folder;
        return TryGetFolder(folderName, out folder);
    }
    /// <summary>
    /// A null or empty name throws instead of returning false. Only ImapException is turned into
    /// false with a null folder; any other exception from GetFolder propagates.
    /// </summary>
    public bool TryGetFolder(string folderName, out RenvoNex.IMap.ImapFolder folder) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        } else {
            try {
                folder = GetFolder(folderName);
                return true;
            } catch (ImapException) {
                folder = null;
                return false;
            }
        }
    }
    public void OpenFolder(string folderName) {
        SelectFolder(folderName, false);
    }
    /// <summary>
    /// Null and empty names both raise ArgumentNullException. The previous selection is cleared
    /// before the new lookup, so if session.GetFolder throws, selectedFolder is left null rather
    /// than pointing at the old folder.
    /// </summary>
    public void SelectFolder(string folderName, bool readOnly) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentNullException("folderName");
        }
        RequireConnection();
        // session.Idle is called only when a folder was selected, and the field is reset at once
        // so later code never sees the old folder.
        if (selectedFolder != null) {
            session.Idle();
            selectedFolder = null;
        }
        if (readOnly) {
            selectedFolder = session.GetFolder(folderName);
        } else {
            selectedFolder = session.GetFolder(folderName);
        }
        // UnseenCount is the number of ids returned by an UNSEEN search, run after the new folder
        // has been stored.
        selectedFolder.UnseenCount = session.SearchMessageIds("UNSEEN").Count;
    }
    /// <summary>
    /// The FetchBy/StoreBy sequence-number methods reject only negative numbers, so 0 reaches the
    /// session. Unlike the UID variants, they send the call even when flags is empty.
    /// </summary>
    public void FetchBySequenceNumber(int sequenceNumber, HeaderToken flags) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.AddFlags(sequenceNumber, flags);
    }
    /// <summary>
    /// Returns without any server call when flags is empty, and the emptiness check runs before the
    /// connection check. So with empty flags, no connection is needed.
    /// </summary>
    public void FetchByUniqueId(string uniqueId, HeaderToken flags) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        } else if (flags.IsEmpty()) {
            return;
        }
        RequireConnection();
        session.AddFlagsByUid(uniqueId, flags);
    }
    /// <summary>
    /// Despite the name, this removes the given flags from the message with that UID;
    /// FetchWithOptions does the same by sequence number.
    /// </summary>
    public void FetchByUniqueIdWithOptions(string uniqueId, HeaderToken flags) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        } else if (flags.IsEmpty()) {
            return;
        }
        RequireConnection();
        session.RemoveFlagsByUid(uniqueId, flags);
    }
    public void FetchWithOptions(int sequenceNumber, HeaderToken flags) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.RemoveFlags(sequenceNumber, flags);
    }
    /// <summary>
    /// Replaces the message's flags with the given set by UID via session.SetFlagsByUid.
    /// StoreBySequenceNumber does the same by sequence number through session.SetFlags.
    /// </summary>
    public void StoreByUniqueId(string uniqueId, HeaderToken flags) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        } else if (flags.IsEmpty()) {
            return;
        }
        RequireConnection();
        session.SetFlagsByUid(uniqueId, flags);
    }
    public void StoreBySequenceNumber(int sequenceNumber, HeaderToken flags) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.SetFlags(sequenceNumber, flags);
    }
    /// <summary>
    /// Only adds the Deleted flag. The message stays in the folder until Expunge removes flagged
    /// messages.
    /// </summary>
    public void DeleteBySequenceNumber(int sequenceNumber) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.AddFlags(sequenceNumber, HeaderToken.Deleted());
    }
    /// <summary>
    /// Adds the Flagged flag to the message, not the Seen flag.
    /// </summary>
    public void MarkSeenBySequenceNumber(int sequenceNumber) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.AddFlags(sequenceNumber, HeaderToken.Flagged());
    }
    /// <summary>
    /// The message is written whole into memory first, so stream.Length gives the exact byte count
    /// the append needs. It is appended with the Seen flag, and the UID reported by the server is
    /// returned.
    /// </summary>
    public string SendMessage(string folderName, EmailMessage message) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        } else if (message == null) {
            throw new System.ArgumentNullException("messageImpl");
        }
        RequireConnection();
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            message.WriteToStream(stream);
            ImapAppendResult result = session.AppendMessage(stream, folderName, HeaderToken.Seen().ToImapString(), stream.Length);
            return result.Uid();
        }
    }
    /// <summary>
    /// Appends the file's bytes to the folder as one message with the Seen flag and returns the new
    /// UID. The file is opened read-only and closed when the append returns or throws.
    /// </summary>
    public string ReadFileToString(string folderName, string fileName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        } else if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentException("fileName can not be empty.");
        }
        RequireConnection();
        using (System.IO.FileStream stream = System.IO.File.OpenRead(fileName)) {
            ImapAppendResult result = session.AppendMessage(stream, folderName, HeaderToken.Seen().ToImapString(), stream.Length);
            return result.Uid();
        }
    }
    /// <summary>
    /// Flags the message with that UID as Deleted; RestoreFolder uses this method to drop IMAP
    /// messages that have no PST counterpart.
    /// </summary>
    public void DeleteByUniqueId(string uniqueId) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        RequireConnection();
        session.AddFlagsByUid(uniqueId, HeaderToken.Deleted());
    }
    /// <summary>
    /// Copies within the server by sequence number; the source message is not changed.
    /// </summary>
    public void CopyBySequenceNumber(int sequenceNumber, string folderName) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        } else if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        RequireConnection();
        session.CopyMessage(sequenceNumber, folderName);
    }
    public void CopyByUniqueId(string uniqueId, string folderName) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        } else if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        RequireConnection();
        session.CopyMessageByUid(uniqueId, folderName);
    }
    /// <summary>
    /// Passes the name to session.ExamineFolder without a connection check. RestoreFolder calls
    /// this method when a PST folder has no IMAP counterpart, then looks the folder up again.
    /// </summary>
    public void CreateFolder(string folderName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        session.ExamineFolder(folderName);
    }
    /// <summary>
    /// Passes the name to session.CreateFolder. RemoveMissingFolders calls this method for every
    /// IMAP subfolder that has no PST folder of the same name.
    /// </summary>
    public void DeleteFolder(string folderName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        session.CreateFolder(folderName);
    }
    /// <summary>
    /// Needs both an open connection and a selected folder, in that order, before it calls
    /// session.Check.
    /// </summary>
    public void ExpungeFolder() {
        RequireConnection();
        if (selectedFolder == null) {
            throw new System.InvalidOperationException("No outlookFolder is selected.");
        }
        session.Check();
    }
    /// <summary>
    /// Both names are checked, but no RequireConnection call is made, so a missing connection is
    /// reported by the session itself.
    /// </summary>
    public void RenameFolder(string folderName, string newName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentNullException("folderName", "folderName can not be empty.");
        } else if (string.IsNullOrEmpty(newName)) {
            throw new System.ArgumentNullException("newName", "newName can not be empty.");
        }
        session.RenameFolder(folderName, newName);
    }
    /// <summary>
    /// No connection check here either. GetMessageCount, TryGetFolder and GetMessages all get their
    /// folder data through this call.
    /// </summary>
    public RenvoNex.IMap.ImapFolder GetFolder(string folderName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName should not be empty.");
        }
        return session.GetFolderInfo(folderName);
    }
    /// <summary>
    /// A null or empty name throws in GetFolder before any count is read.
    /// </summary>
    public int GetMessageCount(string folderName) {
        return GetFolder(folderName).MessageCount;
    }
    public RenvoNex.IMap.ImapFolderCollection GetFolders() {
        RequireConnection();
        RenvoNex.IMap.ImapFolderCollection folders = session.ListFolders();
        return folders;
    }
    /// <summary>
    /// A null or empty name throws after the default assignment, so no connection check or server
    /// call happens.
    /// </summary>
    public RenvoNex.IMap.ImapFolderCollection GetSubFolders2(string folderName) {
        RenvoNex.IMap.ImapFolderCollection folders = default(RenvoNex.IMap.ImapFolderCollection);
        if (!string.IsNullOrEmpty(folderName)) {
            RequireConnection();
            folders = session.ListFoldersUnder(folderName);
        } else {
            throw new System.ArgumentException("folderName should not be empty.");
        }
        return folders;
    }
    /// <summary>
    /// Lists every message through the session and returns the session's collection as given.
    /// </summary>
    public RenvoNex.IMap.ImapMessageCollection GetAllMessages() {
        return session.GetAllMessages();
    }
    /// <summary>
    /// This method returns the newest maxNumberOfMessages messages of the selected folder. A folder
    /// must be selected, because CurrentFolder() is dereferenced without a null check.
    /// </summary>
    public RenvoNex.IMap.ImapMessageCollection GetMessages(int maxNumberOfMessages) {
        if (maxNumberOfMessages < 1) {
            throw new System.ArgumentOutOfRangeException("maxNumberOfMessages");
        }
        RenvoNex.IMap.ImapFolder folder = GetFolder(CurrentFolder().Name);
        int last = folder.MessageCount;
        // When the request covers the whole folder, the range logic is skipped. For example, max
        // 50 with 30 messages returns all 30.
        if (maxNumberOfMessages >= last) {
            return session.GetAllMessages();
        }
        // Example: 100 messages and max 10 give start 91, so range 91..100 holds exactly the 10
        // newest.
        int start = last - maxNumberOfMessages + 1;
        RenvoNex.IMap.ImapMessageCollection messages = session.GetMessageRange(start, last);
        // If the range returned fewer messages than asked, the loop extends past the old end.
        // Example: 8 returned leaves remaining 2. The folder is read again, the range 101..102 is
        // fetched, those results are appended, and remaining drops by their count.
        int remaining = maxNumberOfMessages - messages.Count;
        while (remaining > 0) {
            folder = GetFolder(CurrentFolder().Name);
            // The count is read again each pass, so if the folder now holds no more than max
            // messages, the whole folder is returned and the partial list is discarded.
            if (maxNumberOfMessages >= folder.MessageCount) {
                return session.GetAllMessages();
            }
            start = last + 1;
            last += remaining;
            RenvoNex.IMap.ImapMessageCollection more = session.GetMessageRange(start, last);
            for (int i = 0; i < more.Count; i++) {
                messages.Add(more[i]);
            }
            remaining -= more.Count;
        }
        return messages;
    }
    /// <summary>
    /// The query text is wrapped in a Criterion, turned into an IMAP search key through
    /// BuildSearchXml, and the session runs that key.
    /// </summary>
    public RenvoNex.IMap.ImapMessageCollection SearchMessages(string query) {
        return session.SearchMessages(BuildSearchXml(new Criterion(query)));
    }
    /// <summary>
    /// Removes from the selected folder every message carrying the Deleted flag, such as those
    /// flagged by DeleteBySequenceNumber or DeleteByUniqueId.
    /// </summary>
    public void Expunge() {
        RequireConnection();
        session.Expunge();
    }
    public void CreateFolderAndSelect(string folderName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        RequireConnection();
        session.StatusOf(folderName);
    }
    public void DeleteFolderByName(string folderName) {
        if (string.IsNullOrEmpty(folderName)) {
            throw new System.ArgumentException("folderName can not be empty.");
        }
        RequireConnection();
        session.SelectFolder(folderName);
    }
    /// <summary>
    /// The session returns a collection for the single number, and its first entry is returned. No
    /// connection check is made here.
    /// </summary>
    public RenvoNex.IMap.ImapMessage GetMessage(int sequenceNumber) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RenvoNex.IMap.ImapMessageCollection messages = session.GetMessageHeaders(sequenceNumber);
        return messages[0];
    }
    public RenvoNex.IMap.ImapMessage GetMessageByUniqueId(string uniqueId) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        RenvoNex.IMap.ImapMessageCollection messages = session.GetMessageHeadersByUid(uniqueId);
        return messages[0];
    }
    /// <summary>
    /// Fetches the whole raw message; FetchMessage with bodyOnly false does the work.
    /// </summary>
    public EmailMessage GetMessageData(int sequenceNumber) {
        return FetchMessage(sequenceNumber, false);
    }
    public EmailMessage GetMessageDataByUniqueId(string uniqueId) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        return session.GetMessageRawByUid(uniqueId);
    }
    /// <summary>
    /// The whole message text is fetched into one string before any byte is written, then copied to
    /// output in chunks. The output is neither flushed nor closed here.
    /// </summary>
    public void SaveMessageToStream(int sequenceNumber, System.IO.Stream output) {
        if (output == null) {
            throw new System.ArgumentNullException("output");
        } else if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        string text;
        text = session.GetMessageText(sequenceNumber);
        using (System.IO.Stream input = new StringStream(ref text)) {
            StreamCopier.CopyInChunks(input, output);
        }
        // Keeps text reachable up to this point, past the disposal of the StringStream built over
        // it.
        System.GC.KeepAlive(text);
    }
    public void SaveMessageToStreamByUniqueId(string uniqueId, System.IO.Stream output) {
        if (output == null) {
            throw new System.ArgumentNullException("output");
        } else if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        string text;
        text = session.GetMessageTextByUid(uniqueId);
        using (System.IO.Stream input = new StringStream(ref text)) {
            StreamCopier.CopyInChunks(input, output);
        }
        System.GC.KeepAlive(text);
    }
    /// <summary>
    /// File.Create replaces any existing file of that name. The file is closed when the copy
    /// returns or throws.
    /// </summary>
    public void SaveMessageToFile(string uniqueId, string fileName) {
        if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentNullException("fileName");
        } else if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        using (System.IO.Stream output = System.IO.File.Create(fileName)) {
            SaveMessageToStreamByUniqueId(uniqueId, output);
        }
    }
    /// <summary>
    /// The checks run in order: fileName first, then the sequence number. A negative number falls
    /// through to the throw at the end.
    /// </summary>
    public void SaveMessageToFileBySequenceNumber(int sequenceNumber, string fileName) {
        if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentNullException("fileName");
        } else if (sequenceNumber >= 0) {
            using (System.IO.Stream output = System.IO.File.Create(fileName)) {
                SaveMessageToStream(sequenceNumber, output);
            }
            return;
        }
        throw new System.ArgumentOutOfRangeException("sequenceNumber");
    }
    /// <summary>
    /// Removes the Deleted flag from the message, so a later Expunge keeps it.
    /// </summary>
    public void MarkDeletedBySequenceNumber(int sequenceNumber) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.RemoveFlags(sequenceNumber, HeaderToken.Deleted());
    }
    /// <summary>
    /// Removes the Seen flag from the message by sequence number.
    /// </summary>
    public void MarkFlaggedBySequenceNumber(int sequenceNumber) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        }
        RequireConnection();
        session.RemoveFlags(sequenceNumber, HeaderToken.Seen());
    }
    /// <summary>
    /// Removes the Deleted flag by UID, the opposite of DeleteByUniqueId.
    /// </summary>
    public void MarkDeletedByUniqueId(string uniqueId) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("uniqueId can not be empty.");
        }
        RequireConnection();
        session.RemoveFlagsByUid(uniqueId, HeaderToken.Deleted());
    }
    /// <summary>
    /// This method calls session.Idle and forgets the selection, so CurrentFolder returns null
    /// afterwards. It does not call Expunge.
    /// </summary>
    public void CloseFolder() {
        RequireConnection();
        session.Idle();
        selectedFolder = null;
    }
    /// <summary>
    /// Does nothing when no connection exists. Otherwise it clears the selection, then sends Noop
    /// and closes the session. InvalidOperationException and ImapException are swallowed so
    /// disconnecting a broken session does not throw; other exceptions still propagate.
    /// </summary>
    public void Dispose9() {
        try {
            if (session.HasConnection()) {
                selectedFolder = null;
                session.Noop();
                session.Close();
            }
        } catch (System.InvalidOperationException) {
        } catch (ImapException) {
        }
    }
    /// <summary>
    /// The IMAP session is shut down first, then the base class releases its own resources.
    /// </summary>
    protected override void Dispose10(bool disposing) {
        Dispose9();
        base.Dispose8(disposing);
    }
    public RenvoNex.Attachment GetAttachment(int messageSequenceNumber, string attachmentName) {
        if (messageSequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("messageSequenceNumber");
        } else if (string.IsNullOrEmpty(attachmentName)) {
            throw new System.ArgumentException("attachmentName is null or empty");
        }
        return session.GetAttachment(messageSequenceNumber, attachmentName);
    }
    /// <summary>
    /// A negative number throws before the branch. bodyOnly true fetches only the body; false
    /// fetches the raw message.
    /// </summary>
    public EmailMessage FetchMessage(int sequenceNumber, bool bodyOnly) {
        if (sequenceNumber < 0) {
            throw new System.ArgumentOutOfRangeException("sequenceNumber");
        } else if (bodyOnly) {
            return session.GetMessageBody(sequenceNumber);
        }
        return session.GetMessageRaw(sequenceNumber);
    }
    /// <summary>
    /// Opens or creates the PST in the Unicode file format. The using block closes it even when
    /// saving a folder throws.
    /// </summary>
    public void SavePstFolders(RenvoNex.IMap.ImapFolderCollection folders, string fileName, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType) {
        if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentException("File name can not be empty");
        }
        using (PstFile pst = PstFile.Open(fileName, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.Unicode)) {
            SavePstFolders(folders, pst, saveType);
        }
    }
    /// <summary>
    /// A null stream throws ArgumentNullException and a read-only stream throws
    /// NotSupportedException. Otherwise the PST is opened over the stream in the Unicode format and
    /// closed when done.
    /// </summary>
    public void SavePstFolders(RenvoNex.IMap.ImapFolderCollection folders, System.IO.Stream stream, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType) {
        if (folders == null) {
            throw new System.ArgumentNullException("folders");
        } else if (stream == null) {
            throw new System.ArgumentNullException("stream");
        } else if (stream.CanWrite) {
            using (PstFile pst = PstFile.Open(stream, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.Unicode)) {
                SavePstFolders(folders, pst, saveType);
            }
            return;
        }
        throw new System.NotSupportedException("The stream can not write");
    }
    /// <summary>
    /// Opens the named PST file and passes it to RestorePst(PstFile, RestoreType), closing it
    /// afterwards.
    /// </summary>
    public void RestorePst(string fileName, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentException("File name can not be empty.");
        }
        using (PstFile pst = PstFile.Open(fileName, false)) {
            RestorePst(pst, restoreType);
        }
    }
    /// <summary>
    /// Only readable streams are accepted; a stream with CanRead false raises
    /// NotSupportedException.
    /// </summary>
    public void RestorePst(System.IO.Stream stream, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        } else if (stream.CanRead) {
            using (PstFile pst = PstFile.Open(stream, false)) {
                RestorePst(pst, restoreType);
            }
            return;
        }
        throw new System.NotSupportedException("The stream can not read");
    }
    /// <summary>
    /// Restores every top-level PST folder recursively, except one named "Deleted items" in any
    /// case. The previously selected folder is reselected afterwards, also after a failure.
    /// </summary>
    public void RestorePst(PstFile pst, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (pst == null) {
            throw new System.ArgumentNullException("pst");
        }
        // The selection is saved before any folder is restored, because RestoreFolder changes it
        // through OpenFolder.
        RenvoNex.IMap.ImapFolder current = CurrentFolder();
        try {
            foreach (RenvoNex.Outlook.OutlookFolder folder in pst.GetRootFolder().GetSubFolders()) {
                if (!folder.Name.Equals("Deleted items", System.StringComparison.OrdinalIgnoreCase)) {
                    // A null parent makes the folder prefix empty, so each top-level PST folder
                    // maps to an IMAP folder at the root.
                    RestoreFolder(pst, folder, (RenvoNex.IMap.ImapFolder)null, restoreType);
                }
            }
        } finally {
            if (current != null) {
                // OpenFolder selects for read and write, so the folder is reselected that way even
                // if it was first selected read-only.
                OpenFolder(current.Name);
            }
        }
    }
    /// <summary>
    /// Opens the named PST file and restores only the listed IMAP folders from it.
    /// </summary>
    public void RestorePstFolders(string fileName, RenvoNex.IMap.ImapFolderCollection folders, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (string.IsNullOrEmpty(fileName)) {
            throw new System.ArgumentException("File name can not be empty.");
        }
        using (PstFile pst = PstFile.Open(fileName, false)) {
            RestorePstFolders(pst, folders, restoreType);
        }
    }
    public void RestorePstFolders(System.IO.Stream stream, RenvoNex.IMap.ImapFolderCollection folders, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        } else if (stream.CanRead) {
            using (PstFile pst = PstFile.Open(stream, false)) {
                RestorePstFolders(pst, folders, restoreType);
            }
            return;
        }
        throw new System.NotSupportedException("The stream can not read.");
    }
    /// <summary>
    /// An empty collection returns before the selection is read or changed. Each IMAP folder is
    /// matched to the PST folder at the same path; folders missing from the PST are skipped without
    /// error.
    /// </summary>
    public void RestorePstFolders(PstFile pst, RenvoNex.IMap.ImapFolderCollection folders, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (pst == null) {
            throw new System.ArgumentNullException("pst");
        } else if (folders == null) {
            throw new System.ArgumentNullException("folders");
        } else if (folders.Count == 0) {
            return;
        }
        RenvoNex.IMap.ImapFolder current = CurrentFolder();
        try {
            foreach (RenvoNex.IMap.ImapFolder folder in folders) {
                RestoreFolder(pst, folder, restoreType);
            }
        } finally {
            if (current != null) {
                OpenFolder(current.Name);
            }
        }
    }
    /// <summary>
    /// When the fetch runs past fetchTimeout milliseconds, the partial message is dropped and
    /// ImapException is thrown. Otherwise the complete message is returned.
    /// </summary>
    public EmailMessage FetchMessageWithTimeout(string uniqueId, int fetchTimeout) {
        EmailMessage message;
        if (!TryFetchMessage(uniqueId, fetchTimeout, out message)) {
            throw new ImapException(string.Format("Fetch message timeout : {0} ms.", fetchTimeout));
        }
        return message;
    }
    public ImapCommandReply GetMessageFolder(string folderName) {
        return session.DeleteFolder(folderName);
    }
    public ImapCommandReply GetFolderByName(string parentName, string folderName) {
        return session.CreateFolderPath(parentName, folderName);
    }
    /// <summary>
    /// Creates a new session bound to this instance and normalises the stored host and port. A port
    /// of 0 becomes DefaultPort here.
    /// </summary>
    internal override void InitializeSession() {
        session = new ImapSession(this);
        if (!string.IsNullOrEmpty(HostValue)) {
            HostValue = HostValue.Trim();
        }
        if (PortValue == 0) {
            PortValue = DefaultPort;
        }
    }
    /// <summary>
    /// The criterion is serialised as XML under a Query root, the XML is parsed back, and its
    /// Query/Key element is turned into a search key. If the criterion writes no Key element,
    /// SelectSingleNode returns null and BuildSearchKey throws ArgumentNullException.
    /// </summary>
    internal string BuildSearchXml(Criterion criterion) {
        string keyPath;
        System.Xml.XmlDocument document;
        keyPath = string.Format("{0}/{1}", "Query", "Key");
        document = new System.Xml.XmlDocument();
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream);
            writer.WriteStartElement("Query");
            criterion.WriteXml(writer);
            // WriteEndDocument closes the open Query element, and Flush pushes the buffered bytes
            // into the stream. Both must happen before the rewind, or document.Load would see
            // incomplete XML.
            writer.WriteEndDocument();
            writer.Flush();
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            document.Load(stream);
            writer.Close();
        }
        // The trailing space that BuildSearchKey leaves after each key is trimmed. For example,
        // "(SEEN) " becomes "(SEEN)".
        return BuildSearchKey(document.SelectSingleNode(keyPath)).Trim();
    }
    /// <summary>
    /// This method fetches on a second session, so the main session and its selection are left
    /// alone. It copies the secure flag, host and port, and logs in with the stored user name and
    /// password. It selects the current folder by name when one is set, then fetches with the
    /// timeout. fetchTimeout must be positive.
    /// </summary>
    private bool TryFetchMessage(string uniqueId, int fetchTimeout, out EmailMessage message) {
        if (string.IsNullOrEmpty(uniqueId)) {
            throw new System.ArgumentException("UniqueId of messageImpl is not specified.", "uniqueId");
        } else if (fetchTimeout <= 0) {
            throw new System.ArgumentOutOfRangeException("fetchTimeout");
        }
        ImapSession fetchSession = new ImapSession(this);
        fetchSession.Secure = GetIsSecure();
        fetchSession.Open(HostValue, PortValue);
        fetchSession.LoginCredentials = new CredentialEntry(UserNameValue, PasswordValue);
        fetchSession.Engine.Credentials = fetchSession.LoginCredentials;
        fetchSession.Disconnect();
        // Without a selected folder, no folder is chosen on the second session before the fetch.
        if (CurrentFolder() != null && !string.IsNullOrEmpty(CurrentFolder().Name)) {
            fetchSession.GetFolder(CurrentFolder().Name);
        }
        try {
            message = fetchSession.GetMessageRawPartial(uniqueId, fetchTimeout);
            return true;
        } catch (ImapFetchError error) {
            message = error.GetPartialMessage();
            return false;
        } finally {
            fetchSession.Close();
        }
    }
    /// <summary>
    /// The object parameter fits a timer callback. The flag makes only the first call abort the
    /// session; later calls return at once.
    /// </summary>
    private void OnTimeout(object state) {
        if (timedOut) {
            return;
        }
        timedOut = true;
        AbortSession();
    }
    /// <summary>
    /// Opens only when no connection exists, so repeated Connect or SetConnected calls reuse the
    /// open session.
    /// </summary>
    private void OpenConnection() {
        if (!session.HasConnection()) {
            session.Open(HostValue, PortValue);
        }
    }
    /// <summary>
    /// Every exception from Abort is discarded, so a timeout never raises an error of its own.
    /// </summary>
    private void AbortSession() {
        try {
            session.Abort();
        } catch {
        }
    }
    /// <summary>
    /// This method turns one node of the query XML into IMAP search text. A leaf node with a Name
    /// attribute becomes one criterion followed by a space. A node with a Disjunction attribute
    /// becomes its children's keys in parentheses. With "Or", OR comes first: children Subject
    /// Contains "a" and Seen = True give "(OR SUBJECT \"a\" SEEN) ". With "And" the same children
    /// give "(SUBJECT \"a\" SEEN) ".
    /// </summary>
    private string BuildSearchKey(System.Xml.XmlNode node) {
        if (node == null) {
            throw new System.ArgumentNullException("xmlQuery");
        }
        string key = string.Empty;
        // XmlNode.Attributes is null for non-element nodes such as text, so those children add
        // nothing to the key.
        if (node.Attributes == null) {
            return key;
        }
        // A leaf needs a Name attribute; without one the node adds nothing. If BuildCriterion
        // returns empty text, for example a flag field with an operator other than "=",
        // InvalidOperationException is thrown.
        if (node.Attributes["Disjunction"] == null) {
            if (node.Attributes["Name"] == null) {
                return key;
            }
            string criterion = BuildCriterion(node);
            if (string.IsNullOrEmpty(criterion)) {
                throw new System.InvalidOperationException("Invalid operation to create the search key");
            }
            key += string.Format("{0} ", criterion);
            return key;
        }
        string disjunction = node.Attributes["Disjunction"].Value;
        key += "(";
        // Any Disjunction value other than "And" or "Or" adds no children and yields "() ".
        if (disjunction == "And") {
            foreach (System.Xml.XmlNode child in node.ChildNodes) {
                key += BuildSearchKey(child);
            }
        } else if (disjunction == "Or") {
            key += "OR ";
            foreach (System.Xml.XmlNode child in node.ChildNodes) {
                key += BuildSearchKey(child);
            }
        }
        // The inner trim removes the space after the last child, so the closing parenthesis sits
        // against it. The space added after the parenthesis separates this group from the next
        // key.
        return string.Format("{0}) ", key.Trim());
    }
    /// <summary>
    /// Without SSL, and with both user name and password stored, a password credential is set.
    /// Otherwise a token credential is used when a user name and token exist. When neither case
    /// applies, the session credentials are left unchanged.
    /// </summary>
    private void ApplyCredentials() {
        if (!GetUseSsl() && UserNameValue != null && PasswordValue != null) {
            session.SetCredentials(new CredentialEntry(UserNameValue, PasswordValue));
            return;
        }
        if (UserNameValue != null && TokenValue != null) {
            session.SetCredentials(new ImapStringFilter(UserNameValue, TokenValue));
        }
    }
    /// <summary>
    /// Most operations call this first and fail fast with InvalidOperationException instead of
    /// reaching the session unconnected.
    /// </summary>
    private void RequireConnection() {
        if (!session.HasConnection()) {
            throw new System.InvalidOperationException("No connection.");
        }
    }
    /// <summary>
    /// Runs only when session.IsConnected() is false. It builds credentials when none exist, always
    /// copies the login credentials to the engine, then calls session.Disconnect. Unlike Login, it
    /// does not throw when the engine ends up without credentials.
    /// </summary>
    private void EnsureLoggedIn() {
        RequireConnection();
        if (!session.IsConnected()) {
            if (session.GetCredentials() == null) {
                ApplyCredentials();
            }
            session.Engine.Credentials = session.LoginCredentials;
            session.Disconnect();
        }
    }
    /// <summary>
    /// IMAP command lines end in CRLF. Removing every CR and LF keeps a value from splitting the
    /// command it is placed in.
    /// </summary>
    private static string StripLineBreaks(string text) {
        return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
    }
    /// <summary>
    /// Line breaks are stripped first, then backslashes are doubled before quotes get escaped. The
    /// reverse order would double the backslashes added for quotes. Example: a"b\c becomes a\"b\\c.
    /// </summary>
    private static string EscapeQuoted(string text) {
        return StripLineBreaks(text).Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
    /// <summary>
    /// This method turns one leaf node with Name, Operator and Value attributes into one IMAP
    /// search criterion. A missing attribute throws ArgumentNullException; an empty name or
    /// operator returns empty text. Names are matched case-sensitively, through the shared lookup
    /// table or the Header: prefix.
    /// </summary>
    private string BuildCriterion(System.Xml.XmlNode node) {
        if (node == null) {
            throw new System.ArgumentNullException("node");
        }
        if (node.Attributes == null) {
            return string.Empty;
        }
        if (node.Attributes["Name"] == null) {
            throw new System.ArgumentNullException("node");
        }
        string name = node.Attributes["Name"].Value;
        if (node.Attributes["Operator"] == null) {
            throw new System.ArgumentNullException("node");
        }
        string op = node.Attributes["Operator"].Value;
        if (node.Attributes["Value"] == null) {
            throw new System.ArgumentNullException("node");
        }
        // Line breaks are stripped from every value. Only text and header values are also escaped
        // and quoted; dates and sizes go in as given.
        string value = StripLineBreaks(node.Attributes["Value"].Value);
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(op)) {
            return string.Empty;
        }
        // The name-to-index table is built on the first call and kept in
        // AddressTypeLookup.ElementIndex25, so later calls reuse it.
        if (AddressTypeLookup.ElementIndex25 == null) {
            System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(18);
            lookup.Add("To", 0);
            lookup.Add("Text", 1);
            lookup.Add("Bcc", 2);
            lookup.Add("Body", 3);
            lookup.Add("Cc", 4);
            lookup.Add("From", 5);
            lookup.Add("Subject", 6);
            lookup.Add("InternalDate", 7);
            lookup.Add("SentDate", 8);
            lookup.Add("IsAnswered", 9);
            lookup.Add("Seen", 10);
            lookup.Add("IsFlagged", 11);
            lookup.Add("IsDraft", 12);
            lookup.Add("IsDeleted", 13);
            lookup.Add("IsRecent", 14);
            lookup.Add("Old", 15);
            lookup.Add("New", 16);
            lookup.Add("MessageSize", 17);
            AddressTypeLookup.ElementIndex25 = lookup;
        }
        int index;
        if (AddressTypeLookup.ElementIndex25.TryGetValue(name, out index)) {
            switch (index) {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                // Text fields accept only Contains and NotContains. For example, From Contains x
                // gives FROM "x" and NotContains gives NOT FROM "x"; any other operator throws
                // NotSupportedException.
                if (op == "Contains") {
                    return string.Format("{0} \"{1}\"", name.ToUpper(), EscapeQuoted(value));
                }
                if (op == "NotContains") {
                    return string.Format("{2} {0} \"{1}\"", name.ToUpper(), EscapeQuoted(value), "NOT");
                }
                throw new System.NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for text fields", op));
            // Internal date: = gives ON, < gives BEFORE, >= gives SINCE, != gives NOT ON, each
            // followed by the value unquoted. Other operators such as > or <= throw. SentDate
            // below follows the same scheme with the SENT forms.
            case 7:
                if (op == "=") {
                    return string.Format("{1} {0}", value, "ON");
                }
                if (op == "<") {
                    return string.Format("{1} {0}", value, "BEFORE");
                }
                if (op == ">=") {
                    return string.Format("{1} {0}", value, "SINCE");
                }
                if (op == "!=") {
                    return string.Format("{1} {2} {0}", value, "NOT", "ON");
                }
                throw new System.NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for date fields", op));
            case 8:
                if (op == "=") {
                    return string.Format("{1} {0}", value, "SENTON");
                }
                if (op == "<") {
                    return string.Format("{1} {0}", value, "SENTBEFORE");
                }
                if (op == ">=") {
                    return string.Format("{1} {0}", value, "SENTSINCE");
                }
                if (op == "!=") {
                    return string.Format("{1} {2} {0}", value, "NOT", "SENTON");
                }
                throw new System.NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for date fields", op));
            // Flag fields accept only "=". Any other operator returns empty text, which
            // BuildSearchKey then rejects.
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
                if (op != "=") {
                    return string.Empty;
                }
                // Only the exact text "True" counts as set, so Seen with "True" gives SEEN. Any
                // other value, including "true", gives UNSEEN.
                if (value == "True") {
                    return name.ToUpper();
                }
                return string.Format("UN{0}", name.ToUpper());
            // These names take NOT instead of the UN prefix: Old with a value other than "True"
            // gives NOT OLD.
            case 14:
            case 15:
            case 16:
                if (op != "=") {
                    return string.Empty;
                }
                if (value == "True") {
                    return name.ToUpper();
                }
                return string.Format("{1} {0}", name.ToUpper(), "NOT");
            // Size accepts only < (SMALLER) and > (LARGER); an equality test throws.
            case 17:
                if (op == "<") {
                    return string.Format("{1} {0}", value, "SMALLER");
                }
                if (op == ">") {
                    return string.Format("{1} {0}", value, "LARGER");
                }
                throw new System.NotSupportedException(string.Format("Imap protocol does not support \"{0}\" comparsion operator for integer fields", op));
            }
        }
        // Names missing from the table are allowed only as "Header:<field>" with "="; anything
        // else throws NotSupportedException.
        if (!name.StartsWith("Header:") || op != "=") {
            throw new System.NotSupportedException(string.Format("Imap protocol does not support \"{0}\" as field name", name));
        }
        // Split(':')[1] takes the text between the first and second colon, so "Header:X-Tag" gives
        // HEADER "X-Tag" "value".
        return string.Format("{2} \"{0}\" \"{1}\"", EscapeQuoted(name.Split(':')[1]), EscapeQuoted(value), "HEADER");
    }
    /// <summary>
    /// This method saves the given IMAP folders, and with Recursive their subfolders, into the PST.
    /// An empty collection returns before the selection is touched. The previous selection is
    /// reselected afterwards, also after a failure.
    /// </summary>
    private void SavePstFolders(RenvoNex.IMap.ImapFolderCollection folders, PstFile pst, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType) {
        if (folders == null) {
            throw new System.ArgumentNullException("folders");
        } else if (pst == null) {
            throw new System.ArgumentNullException("pst");
        } else if (folders.Count == 0) {
            return;
        }
        // SavePstFolder appends subfolders to the collection it is given. Copying first keeps the
        // caller's collection from growing.
        if ((saveType & RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive) == RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive) {
            RenvoNex.IMap.ImapFolderCollection copy = new RenvoNex.IMap.ImapFolderCollection(null);
            foreach (RenvoNex.IMap.ImapFolder folder in folders) {
                copy.Add(folder);
            }
            folders = copy;
        }
        RenvoNex.IMap.ImapFolder current = CurrentFolder();
        try {
            // folders.Count is read on every pass, so subfolders appended by SavePstFolder are
            // saved by this same loop, level after level.
            for (int i = 0; i < folders.Count; i++) {
                SavePstFolder(folders, i, pst, saveType);
            }
        } finally {
            if (current != null) {
                OpenFolder(current.Name);
            }
        }
    }
    /// <summary>
    /// This method saves one folder from the list into the PST at the path named by its IMAP name.
    /// Its messages are copied only when the folder is selectable. With Recursive, its direct
    /// subfolders are appended to the list for the caller's loop.
    /// </summary>
    private void SavePstFolder(RenvoNex.IMap.ImapFolderCollection folders, int folderIndex, PstFile pst, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType) {
        if (folders == null) {
            throw new System.ArgumentNullException("folders");
        } else if (folderIndex < 0 || folderIndex >= folders.Count) {
            throw new System.ArgumentOutOfRangeException("folderIndex");
        } else if (pst == null) {
            throw new System.ArgumentNullException("pst");
        }
        // A name already seen earlier in the list, compared ignoring case, is skipped, so a folder
        // listed twice is saved once.
        for (int i = 0; i < folderIndex; i++) {
            if (folders[i].Name.Equals(folders[folderIndex].Name, System.StringComparison.OrdinalIgnoreCase)) {
                return;
            }
        }
        RenvoNex.IMap.ImapFolder folder = folders[folderIndex];
        string delimiter;
        if (!string.IsNullOrEmpty(folder.Delimiter)) {
            delimiter = folder.Delimiter;
        } else {
            delimiter = "/";
        }
        // The delimiter is escaped because Regex.Split treats it as a pattern. For example, "."
        // must match only a dot. With "/" as delimiter, "Work/Reports" walks or creates Work and
        // then Reports under the PST root.
        string[] names = System.Text.RegularExpressions.Regex.Split(folder.Name, System.Text.RegularExpressions.Regex.Escape(delimiter));
        RenvoNex.Outlook.OutlookFolder pstFolder = pst.GetRootFolder();
        for (int i = 0; i < names.Length; i++) {
            RenvoNex.Outlook.OutlookFolder subFolder = pstFolder.GetSubFolder(names[i]);
            if (subFolder == null) {
                subFolder = pstFolder.AddFolder(names[i]);
            }
            pstFolder = subFolder;
        }
        // Selecting the folder is needed before GetAllMessages and GetMessageData, which act on
        // the selected folder. Each message is fetched whole by sequence number and converted to a
        // Unicode Outlook message.
        if (folder.Selectable) {
            OpenFolder(folder.Name);
            foreach (RenvoNex.IMap.ImapMessage message in GetAllMessages()) {
                pstFolder.AddMessage(OutlookMessage2.FromMessageImplFormat(GetMessageData(message.SequenceNumber), RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookMessageFormat.Unicode));
            }
        }
        // Only direct subfolders are appended here; deeper levels are reached when the outer loop
        // saves each appended subfolder.
        if ((saveType & RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive) == RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive) {
            foreach (RenvoNex.IMap.ImapFolder subFolder in GetSubFolders2(folder.Name)) {
                folders.Add(subFolder);
            }
        }
    }
    /// <summary>
    /// This method finds or creates the IMAP folder that matches a PST folder under the given
    /// parent. A null parent means the root. The match is then restored with recurse true, so this
    /// path always descends into subfolders.
    /// </summary>
    private void RestoreFolder(PstFile pst, RenvoNex.Outlook.OutlookFolder pstFolder, RenvoNex.IMap.ImapFolder parentFolder, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (pst == null) {
            throw new System.ArgumentNullException("pst");
        } else if (pstFolder == null) {
            throw new System.ArgumentNullException("pstOutlookFolder");
        }
        string prefix;
        if (parentFolder != null) {
            prefix = string.Format("{0}{1}", parentFolder.Name, parentFolder.Delimiter);
        } else {
            prefix = string.Empty;
        }
        // A missing folder is created under the full prefixed name, then looked up again; the
        // restore goes on with whatever that second lookup returns.
        RenvoNex.IMap.ImapFolder folder = session.FindFolderByNames(prefix, pstFolder.Name);
        if (folder == null) {
            CreateFolder(string.Format("{0}{1}", prefix, pstFolder.Name));
            folder = session.FindFolderByNames(prefix, pstFolder.Name);
        }
        RestoreFolder(pst, pstFolder, folder, restoreType, true);
    }
    /// <summary>
    /// This method restores one PST folder into an existing IMAP folder. It may first delete IMAP
    /// subfolders that are not in the PST, then restores subfolders, then appends PST messages not
    /// found on the server. With RemoveNonexistentItems, it also flags server messages missing from
    /// the PST.
    /// </summary>
    private void RestoreFolder(PstFile pst, RenvoNex.Outlook.OutlookFolder pstFolder, RenvoNex.IMap.ImapFolder imapFolder, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType, bool recurse) {
        if (pst == null) {
            throw new System.ArgumentNullException("pst");
        } else if (pstFolder == null) {
            throw new System.ArgumentNullException("pstOutlookFolder");
        }
        RenvoNex.Outlook.OutlookFolderCollection subFolders = pstFolder.GetSubFolders();
        // The IMAP subfolder list is compared with the PST subfolders before any recursion, so
        // folders deleted here are not visited below.
        if ((restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentFolders) == RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentFolders) {
            RenvoNex.IMap.ImapFolderCollection imapSubFolders = GetSubFolders2(imapFolder.Name);
            RemoveMissingFolders(subFolders, imapSubFolders, imapFolder.Name);
        }
        // recurse is true when called through the parent-based overload. The top-level restore
        // therefore always descends, while the per-folder restore descends only with Recursive.
        if (recurse || (restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.Recursive) == RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.Recursive) {
            foreach (RenvoNex.Outlook.OutlookFolder subFolder in subFolders) {
                RestoreFolder(pst, subFolder, imapFolder, restoreType);
            }
        }
        // Subfolders were restored first and each one selected its own folder. So this folder is
        // selected only now, just before its messages are read.
        ExemptionCollection entries = pstFolder.GetMessageEntries();
        OpenFolder(imapFolder.Name);
        // The server list is read once, before any append, so messages appended in the loop below
        // are not compared with later PST entries.
        RenvoNex.IMap.ImapMessageCollection existing = GetAllMessages();
        foreach (MessageProperties entry in entries) {
            bool found = false;
            OutlookMessage2 pstMessage = pst.GetMessage(entry);
            foreach (RenvoNex.IMap.ImapMessage message in existing) {
                if (!message.Subject.Equals(pstMessage.GetSubject())) {
                    continue;
                }
                System.DateTime date = message.Date;
                // A PST message counts as present when an IMAP message has the exact same subject
                // and the same UTC time. An IMAP message whose date is DateTime.MinValue matches
                // on subject alone.
                if (date.ToUniversalTime() == pstMessage.GetSentDate().ToUniversalTime() || message.Date == System.DateTime.MinValue) {
                    found = true;
                    break;
                }
            }
            // Unmatched PST messages are converted by the handler registered for their message
            // class and appended with the Seen flag.
            if (!found) {
                SendMessage(imapFolder.Name, CommandRegistry.Instance().Find(pstMessage.GetMessageClass()).Convert(pstMessage));
            }
        }
        // Without RemoveNonexistentItems, the server copy keeps messages that are not in the PST.
        if ((restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentItems) != RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentItems) {
            return;
        }
        // The reverse check uses the same subject and date rule. Each PST message is loaded again
        // for every IMAP message, so the work grows with the product of both counts. Unmatched
        // server messages are only flagged Deleted, not expunged.
        foreach (RenvoNex.IMap.ImapMessage message in existing) {
            bool found = false;
            foreach (MessageProperties entry in entries) {
                OutlookMessage2 pstMessage = pst.GetMessage(entry);
                if (!message.Subject.Equals(pstMessage.GetSubject())) {
                    continue;
                }
                System.DateTime date = message.Date;
                if (date.ToUniversalTime() == pstMessage.GetSentDate().ToUniversalTime() || message.Date == System.DateTime.MinValue) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                DeleteByUniqueId(message.UniqueId);
            }
        }
    }
    /// <summary>
    /// This method restores one IMAP folder from the PST folder at the same path. The name is split
    /// on its delimiter, with "/" as the default.
    /// </summary>
    private void RestoreFolder(PstFile pst, RenvoNex.IMap.ImapFolder imapFolder, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType) {
        if (pst == null) {
            throw new System.ArgumentNullException("pst");
        }
        string delimiter;
        if (!string.IsNullOrEmpty(imapFolder.Delimiter)) {
            delimiter = imapFolder.Delimiter;
        } else {
            delimiter = "/";
        }
        string[] names = System.Text.RegularExpressions.Regex.Split(imapFolder.Name, System.Text.RegularExpressions.Regex.Escape(delimiter));
        RenvoNex.Outlook.OutlookFolder pstFolder = pst.GetRootFolder();
        for (int i = 0; i < names.Length; i++) {
            pstFolder = pstFolder.GetSubFolder(names[i]);
            // Any missing segment ends the restore for this folder silently. When found, it
            // restores with recurse false, so subfolders follow only with the Recursive flag.
            if (pstFolder == null) {
                return;
            }
        }
        RestoreFolder(pst, pstFolder, imapFolder, restoreType, false);
    }
    /// <summary>
    /// This method deletes each IMAP subfolder whose full name matches no PST subfolder. The
    /// expected name is the parent name, then that IMAP folder's delimiter, then the PST folder
    /// name. The comparison is case-sensitive.
    /// </summary>
    private void RemoveMissingFolders(RenvoNex.Outlook.OutlookFolderCollection pstFolders, RenvoNex.IMap.ImapFolderCollection imapFolders, string parentName) {
        for (int i = 0; i < imapFolders.Count; i++) {
            bool found = false;
            foreach (RenvoNex.Outlook.OutlookFolder pstFolder in pstFolders) {
                string fullName = string.Format("{0}{1}{2}", parentName, imapFolders[i].Delimiter, pstFolder.Name);
                if (imapFolders[i].Name.Equals(fullName)) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                DeleteFolder(imapFolders[i].Name);
            }
        }
    }
    /// <summary>
    /// Private delegate types behind the Begin/End pairs. An End method must cast to the same
    /// delegate type its Begin method used.
    /// </summary>
    private delegate void FolderNameDelegate(string folderName);
    private delegate void StoreFlagsDelegate(int sequenceNumber);
    /// <summary>
    /// IMAP SEARCH keywords as string constants; BuildCriterion writes its keywords as literals
    /// instead.
    /// </summary>
    private static class ImapCommands {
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
    private delegate void SelectFolderDelegate(string folderName, bool readOnly);
    private delegate void WriteStreamDelegate(int sequenceNumber, System.IO.Stream output);
    private delegate EmailMessage FetchMessageDelegate(int sequenceNumber);
    private delegate void ExpungeDelegate(int sequenceNumber);
    private delegate void DisconnectDelegate();
    private delegate void CreateFolderDelegate(string folderName);
    private delegate void ConnectDelegate();
    private delegate RenvoNex.IMap.ImapFolder GetFolderDelegate(string folderName);
    private delegate void SequenceDelegate(int sequenceNumber);
    private delegate void DeleteFolderDelegate(string folderName);
    private delegate RenvoNex.IMap.ImapFolderCollection GetFoldersDelegate();
    private delegate void ExpungeAllDelegate();
    private delegate RenvoNex.IMap.ImapMessageCollection GetMessagesByQueryDelegate(string query);
    private delegate void NoArgFolderDelegate();
    private delegate RenvoNex.IMap.ImapMessageCollection GetMessagesDelegate();
    private delegate void RenameFolderDelegate(string folderName, string newName);
    private delegate void StoreMessageDelegate(int sequenceNumber, string folderName);
    private delegate int GetCountDelegate(string folderName);
    private delegate void NoArgDelegate();
    private delegate void SequenceNumberDelegate(int sequenceNumber);
    private delegate void SetConnectedDelegate(bool login);
}
