/*
 * Wraps an IMAP connection: Connect builds an ImapSession2 from the host info, the base channel,
 * the segments and the shared timeout. Most other methods format IMAP command arguments and pass
 * them, with that connection and timeout, to a handler on ImapKeywords. Folder names go through
 * EncodeFolderName, which writes the modified UTF-7 form IMAP uses for mailbox names, and
 * DecodeFolderName reverses it. Connect must run before any command method, because connection
 * stays null until then. Disconnect calls ResumeSession and then LIST to learn the server's
 * hierarchy delimiter, which ListFoldersUnder uses to build child patterns.
 */
using System;
using System.Text;
using RenvoNex;
using RenvoNex.Implementation.Imap;
using RenvoNex.IMap;

internal class ImapSession : SecureTransportBase
{
    /// <summary>
    /// Passed to the base constructor when the caller supplies no list; every session made that way
    /// shares this one array instance.
    /// </summary>
    private static readonly Authenticator[] defaultAuthenticators = new Authenticator[]
    {
        new LoginAuthenticator3(),
        new LoginAuthenticator(),
        new SaslPlainMechanism(),
        new LoginMechanism()
    };

    private ImapHostInfo hostInfo;
    /// <summary>
    /// Null until Connect. Handlers receive it as is; only IsConnected tests it for null.
    /// </summary>
    private ImapSession2 connection;
    /// <summary>
    /// Stored and returned through SecurityMode and SetSecurityMode; nothing else here reads it.
    /// </summary>
    private ImapSecurityMode securityMode;
    /// <summary>
    /// Hierarchy separator used by ListFoldersUnder; it starts as "/" and is replaced by
    /// LoadFolderDelimiter.
    /// </summary>
    private string folderDelimiter;

    internal ImapSession(ImapHostInfo hostInfo)
        :
        this(hostInfo, ImapSession.defaultAuthenticators)
    {
    }

    internal ImapSession(ImapHostInfo hostInfo, Authenticator[] authenticators)
        : base(authenticators)
    {
        this.folderDelimiter = "/";
        this.hostInfo = hostInfo;
    }

    internal ImapSecurityMode SecurityMode()
    {
        return this.securityMode;
    }

    internal void SetSecurityMode(ImapSecurityMode mode)
    {
        this.securityMode = mode;
    }

    internal override NetworkRequest Engine
    {
        get { return this.connection; }
    }

    internal bool IsConnected()
    {
        // Reports false before Connect has created the connection; otherwise it defers to the
        // connection.
        if (this.connection == null)
        {
            return false;
        }

        return this.connection.IsConnected();
    }

    /// <summary>
    /// Produces IMAP's modified UTF-7: printable ASCII (space to tilde) is copied and '&amp;'
    /// becomes "&amp;-". Each run of other characters is UTF-7 encoded, with its leading '+'
    /// replaced by '&amp;' and '/' in the base64 turned into ','. Null or empty input is returned
    /// unchanged.
    /// </summary>
    internal static string EncodeFolderName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }

        // Escaping '&' first lets the scan below treat the added '-' as ordinary text; for example
        // "A&B" becomes "A&-B" and contains no run to encode.
        name = name.Replace("&", "&-");
        StringBuilder result = new StringBuilder();
        int start = 0;
        int index = 0;
        while (index < name.Length)
        {
            if (name[index] >= ' ' && name[index] <= '~')
            {
                index++;
                continue;
            }

            // Flushes the printable text gathered since the last run, which lies between start and
            // index.
            if (index > 0)
            {
                result.Append(name, start, index - start);
            }

            start = index;
            // The first character is taken even if it is a control character below space. The run
            // then extends only over following characters above 127, so a control character
            // followed by printable text forms a run of one.
            do
            {
                index++;
            }
            while (index < name.Length && name[index] > 127);

            byte[] encoded = Encoding.UTF7.GetBytes(name.Substring(start, (index - start)));
            // UTF-7 output begins with '+'. Substring(1) drops it so '&' can take its place, and
            // ',' replaces '/', as modified UTF-7 requires.
            result.AppendFormat("&{0}", Encoding.ASCII.GetString(encoded).Replace('/', ',').Substring(1));
            start = index;
            // This also steps past the character that ended the run when it is printable. That
            // character is still copied later, through the next flush or the tail append.
            if (index < name.Length && name[index] >= ' ' && name[index] <= '~')
            {
                index++;
            }
        }

        // Copies whatever follows the last encoded run, including a printable character the loop
        // stepped over.
        if (start < name.Length)
        {
            result.Append(name.Substring(start, (name.Length - start)));
        }

        return result.ToString();
    }

    /// <summary>
    /// Reverses EncodeFolderName: each "&amp;-" becomes '&amp;'. Each other "&amp;...-" section is
    /// turned back into standard UTF-7 by prefixing '+' and mapping ',' to '/', then decoded. Names
    /// without '&amp;' are returned as they are.
    /// </summary>
    internal static string DecodeFolderName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }

        if (!name.Contains("&"))
        {
            return name;
        }

        StringBuilder result = new StringBuilder();
        int start = 0;

        while (start < name.Length)
        {
            int index = name.IndexOf('&', start);
            if (index < 0)
            {
                break;
            }

            result.Append(name, start, index - start);
            start = index + 1;
            // When '&' is the last character this is skipped, so index still points at the '&'
            // itself, below start, and a bare '&' is emitted.
            if (start < name.Length)
            {
                index = name.IndexOf('-', start);
            }

            // Also covers "&-" (the dash sits at start) and a '&' with no later '-' (IndexOf gives
            // -1); both emit a literal '&'.
            if (index <= start)
            {
                result.Append('&');
            }
            else
            {
                // The slice keeps the closing '-' so the UTF-7 decoder sees a terminated base64
                // section; for example "&xyz-" is decoded as "+xyz-".
                byte[] encoded = Encoding.ASCII.GetBytes(string.Concat("+", name.Substring(start, index - start + 1).Replace(',', '/')));
                result.Append(Encoding.UTF7.GetString(encoded));
            }

            // With no '-' found, index is -1, so start stays just past the '&' and scanning
            // resumes there, leaving the rest as plain text.
            if (index > 0)
            {
                start = index + 1;
            }
        }

        // Appends the text after the last '&' sequence once the loop has stopped finding '&'.
        if (start < name.Length)
        {
            result.Append(name, start, name.Length - start);
        }

        return result.ToString();
    }

    /// <summary>
    /// Requires Connect to have run, as connection is used without a null check; after
    /// ResumeSession it refreshes folderDelimiter from the server.
    /// </summary>
    internal void Disconnect()
    {
        this.connection.ResumeSession();
        this.LoadFolderDelimiter();
    }

    internal override void Connect(string host, int port)
    {
        if (host == null)
        {
            throw new ArgumentNullException("host");
        }

        // Accepts 0 through 65535.
        if (port < 0 || port > ((int)UInt16.MaxValue))
        {
            throw new ArgumentOutOfRangeException("port");
        }

        // Each call creates a new ImapSession2 and replaces any earlier one; timeout and
        // encryption are set on it before it connects.
        this.connection = new ImapSession2(this, this.hostInfo, base.baseChannel, base.segments);
        this.connection.SetTimeout(this.timeout);

        // Client certificates are passed only when IsEncrypted is set.
        if (this.IsEncrypted)
        {
            this.connection.SetSecure(true);
            this.connection.SetClientCertificates(this.ClientCertificates);
        }

        this.connection.Connect(host, port);
    }

    internal ImapResponseLine SelectFolder(string folderName)
    {
        return ImapKeywords.SelectCommandHandler.Execute(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapResponseLine ExamineFolder(string folderName)
    {
        return ImapKeywords.ExamineCommandHandler.Execute(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapResponseLine CreateFolder(string folderName)
    {
        return ImapKeywords.CreateHandler.Execute(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapResponseLine Check()
    {
        return ImapKeywords.RenameHandler.ExecuteSimple(this.connection, this.timeout);
    }

    internal ImapAppendResult AppendMessage(System.IO.Stream stream, string folderName, string flags, long length)
    {
        // Arguments take the APPEND form of quoted mailbox, parenthesised flags and a {length}
        // literal marker. For example, folder "Sent", flags "\Seen" and length 120 give "\"Sent\"
        // (\Seen) {120}". Flags are inserted as given, and length must match the bytes the stream
        // supplies.
        string arguments = string.Format("\"{0}\" ({1}) {2}", EncodeFolderName(folderName), flags, "{" + length + "}");
        ImapAppendResult result = ImapKeywords.AuthenticateHandler.Append(this.connection, stream, arguments, this.timeout);
        // Any status other than Ok becomes an ImapException carrying the server's status and text,
        // so callers get a result only on success.
        if (result.Status() != ImapStatusCode.Ok)
        {
            throw new ImapException(result.Status(), result.Text());
        }

        return result;
    }

    internal ImapResponseLine Expunge()
    {
        return ImapKeywords.MailboxHandler.Execute(this.connection, null, this.timeout);
    }

    internal ImapResponseLine Noop()
    {
        return ImapKeywords.StatusHandler.Execute(this.connection, null, this.timeout);
    }

    internal ImapResponseLine RenameFolder(string oldName, string newName)
    {
        return ImapKeywords.SearchHandler.Execute(this.connection, string.Format("\"{0}\" \"{1}\"", EncodeFolderName(oldName), EncodeFolderName(newName)), this.timeout);
    }

    internal ImapResponseLine CopyMessage(int sequenceNumber, string folderName)
    {
        return ImapKeywords.ExamineHandler.Execute(this.connection, string.Format("{0} \"{1}\"", sequenceNumber, EncodeFolderName(folderName)), this.timeout);
    }

    internal ImapResponseLine CopyMessageByUid(string uid, string folderName)
    {
        return ImapKeywords.ExamineHandler.Execute(this.connection, true, string.Format("{0} \"{1}\"", uid, EncodeFolderName(folderName)), this.timeout);
    }

    internal ImapFolderCollection ListFolders()
    {
        // An empty reference with '%' lists only top-level mailboxes, as '%' does not match the
        // hierarchy delimiter.
        return ImapKeywords.ListHandler.List(this.connection, "\"\" %", this.timeout);
    }

    internal ImapFolderCollection ListFoldersUnder(string parentName)
    {
        // The pattern is the encoded parent, the delimiter and '%'; for example parent "Work" with
        // delimiter "." gives "\"\" \"Work.%\"", its direct children only. Until Disconnect has
        // loaded the delimiter, "/" is used.
        return ImapKeywords.ListHandler.List(this.connection, string.Format("\"\" \"{0}{1}%\"", EncodeFolderName(parentName), this.folderDelimiter), this.timeout);
    }

    internal ImapFolder GetFolder(string folderName)
    {
        // Passes both the name as given and its encoded form to the handler.
        return ImapKeywords.StoreHandler.GetFolder(this.connection, folderName, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapFolder FindFolder(string folderName)
    {
        return ImapKeywords.DeleteHandler.GetFolder(this.connection, folderName, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapFolder GetFolderInfo(string folderName)
    {
        return ImapKeywords.CopyHandler.GetFolderStatus(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapResponseLine StatusOf(string folderName)
    {
        return ImapKeywords.StatusCommandHandler.Execute(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapResponseLine SelectFolderReadOnly(string folderName)
    {
        // Makes the same handler call as ExamineFolder.
        return ImapKeywords.ExamineCommandHandler.Execute(this.connection, EncodeFolderName(folderName), this.timeout);
    }

    internal ImapMessageCollection GetAllMessages()
    {
        // Passing -1 makes GetMessageRange use '*' as the upper bound, so the range is 1:*.
        return this.GetMessageRange(1, -1);
    }

    internal ImapMessageCollection SearchMessages(string criteria)
    {
        ImapMessageCollection messages = new ImapMessageCollection();
        System.Collections.Generic.List<int> ids = ImapKeywords.NoopHandler.Search(this.connection, criteria, this.timeout);

        // Issues one header fetch per matching id and keeps only the first entry of each result,
        // so n matches cost n + 1 commands.
        foreach (int id in ids)
        {
            messages.Add(this.GetMessageHeaders(id)[0]);
        }

        return messages;
    }

    internal ImapMessageCollection GetMessageHeaders(int sequenceNumber)
    {
        // Fetches UID, size, flags and headers only, not the body.
        return ImapKeywords.SubscribeHandler.Fetch(this.connection, false, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", sequenceNumber), this.timeout);
    }

    internal ImapMessageCollection GetMessageHeadersByUid(string uid)
    {
        return ImapKeywords.SubscribeHandler.Fetch(this.connection, true, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", uid), this.timeout);
    }

    internal EmailMessage GetMessageRaw(int sequenceNumber)
    {
        return ImapKeywords.SubscribeHandler.FetchMessage(this.connection, false, string.Format("{0} (RFC822)", sequenceNumber), this.timeout);
    }

    internal EmailMessage GetMessageRawByUid(string uid)
    {
        // Delegates with a length of 0.
        return this.GetMessageRawPartial(uid, 0);
    }

    internal string GetMessageText(int sequenceNumber)
    {
        return ImapKeywords.SubscribeHandler.FetchContent(this.connection, false, string.Format("{0} (RFC822)", sequenceNumber), this.timeout);
    }

    internal string GetMessageTextByUid(string uid)
    {
        return ImapKeywords.SubscribeHandler.FetchContent(this.connection, true, string.Format("{0} (RFC822)", uid), this.timeout);
    }

    internal void AddFlags(int sequenceNumber, HeaderToken flags)
    {
        // +FLAGS adds, -FLAGS removes and FLAGS replaces the set; .SILENT asks the server not to
        // send the updated flags back. The ByUid variants pass true instead of false to the same
        // handler.
        ImapKeywords.ExpungeHandler.Store(this.connection, false, string.Format("{0} +FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapString()), this.timeout);
    }

    internal void AddFlagsByUid(string uid, HeaderToken flags)
    {
        ImapKeywords.ExpungeHandler.Store(this.connection, true, string.Format("{0} +FLAGS.SILENT ({1})", uid, flags.ToImapString()), this.timeout);
    }

    internal void RemoveFlagsByUid(string uid, HeaderToken flags)
    {
        ImapKeywords.ExpungeHandler.Store(this.connection, true, string.Format("{0} -FLAGS.SILENT ({1})", uid, flags.ToImapString()), this.timeout);
    }

    internal void RemoveFlags(int sequenceNumber, HeaderToken flags)
    {
        ImapKeywords.ExpungeHandler.Store(this.connection, false, string.Format("{0} -FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapString()), this.timeout);
    }

    internal void SetFlags(int sequenceNumber, HeaderToken flags)
    {
        ImapKeywords.ExpungeHandler.Store(this.connection, false, string.Format("{0} FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapString()), this.timeout);
    }

    internal void SetFlagsByUid(string uid, HeaderToken flags)
    {
        ImapKeywords.ExpungeHandler.Store(this.connection, true, string.Format("{0} FLAGS.SILENT ({1})", uid, flags.ToImapString()), this.timeout);
    }

    internal void Idle()
    {
        ImapKeywords.SelectHandler.Idle(this.connection, this.timeout);
    }

    internal EmailMessage GetMessageBody(int sequenceNumber)
    {
        return ImapKeywords.SubscribeHandler.FetchContent(this.connection, sequenceNumber, this.timeout);
    }

    internal Attachment GetAttachment(int sequenceNumber, string attachmentName)
    {
        return ImapKeywords.SubscribeHandler.Fetch(this.connection, sequenceNumber, attachmentName, this.timeout);
    }

    internal ImapResponseLine CopyMessageRange(int first, int last, string folderName)
    {
        // Sends a sequence range with the quoted, encoded target folder; for example 3, 7 and
        // "Archive" give "3:7 \"Archive\"".
        return ImapKeywords.ExamineHandler.Execute(this.connection, string.Format("{0}:{1} \"{2}\"", first, last, EncodeFolderName(folderName)), this.timeout);
    }

    internal ImapResponseLine CopyMessagesByUid(string firstUid, string lastUid, string folderName)
    {
        return ImapKeywords.ExamineHandler.Execute(this.connection, true, string.Format("{0}:{1} \"{2}\"", firstUid, lastUid, EncodeFolderName(folderName)), this.timeout);
    }

    internal ImapFolder FindFolderByNames(string reference, string folderName)
    {
        ImapFolderCollection folders = ImapKeywords.ListHandler.List(this.connection, string.Format("\"{0}\" \"{1}\"", EncodeFolderName(reference), EncodeFolderName(folderName)), this.timeout);

        // No match yields null; with several matches only the first is returned.
        if (folders.Count < 1)
        {
            return null;
        }

        return folders[0];
    }

    internal System.Collections.Generic.List<int> SearchMessageIds(string criteria)
    {
        return ImapKeywords.NoopHandler.Search(this.connection, criteria, this.timeout);
    }

    internal EmailMessage GetMessageRawPartial(string uid, int length)
    {
        return ImapKeywords.SubscribeHandler.FetchMessage(this.connection, true, string.Format("{0} (RFC822)", uid), length);
    }

    internal ImapCommandReply DeleteFolder(string folderName)
    {
        // The folder name is passed as given, not through EncodeFolderName.
        return ImapKeywords.LogoutHandler.ExecuteCommand(this.connection, folderName, this.timeout);
    }

    internal ImapCommandReply CreateFolderPath(string parentName, string folderName)
    {
        return ImapKeywords.LogoutHandler.ExecuteCommand(this.connection, parentName, folderName, this.timeout);
    }

    internal ImapMessageCollection GetMessageRange(int first, int last)
    {
        string upper;

        // Any last below 1 means open-ended; for example (5, 0) gives "5:*" and (5, 10) gives
        // "5:10".
        if (last < 1)
        {
            upper = "*";
        }
        else
        {
            upper = last.ToString();
        }

        // Requests UID, size, flags, internal date and envelope for each message in the range.
        return ImapKeywords.SubscribeHandler.Fetch(this.connection, string.Format("{0}:{1} (UID RFC822.SIZE FLAGS INTERNALDATE ENVELOPE)", first, upper), this.timeout);
    }

    private void LoadFolderDelimiter()
    {
        // LIST with an empty reference and an empty mailbox name returns the server's hierarchy
        // delimiter without listing mailboxes. Any exception resets the delimiter to "/".
        try
        {
            ImapFolderCollection folders = ImapKeywords.ListHandler.List(this.connection, "\"\" \"\"", this.timeout);
            foreach (ImapFolder folder in folders)
            {
                // The first non-empty delimiter wins; if none is returned, the previous value
                // stays.
                if (string.IsNullOrEmpty(folder.Delimiter))
                {
                    continue;
                }

                this.folderDelimiter = folder.Delimiter;
                break;
            }
        }
        catch { this.folderDelimiter = "/"; }
    }
}
