// The slot view of the HtmlDocumentReader rendering's Book table (with MimeNode, left out by RenvoNex.Outlook.props): named by nothing
// compiled (HtmlDocumentReader only).
#if RENVONEX_HTMLDOM
internal struct StoreSlot
{
    internal Book Table;
    internal int Position;
    internal static readonly StoreSlot Empty;

    internal StoreSlot(Book table, int position)
    {
        Table = table;
        Position = position;
    }

    internal int Index
    {
        get { return Position; }
    }

    internal bool IsFirst
    {
        get { return Position == 0; }
    }

    /// <summary>
    /// A slot counts as empty only when its Data is empty and it has no Items, whether Items is
    /// null or a zero-length array.
    /// </summary>
    internal bool IsEmpty
    {
        get
        {
            if (!Table.Entries[Position].Data.IsEmpty())
            {
                return false;
            }
            if (Table.Entries[Position].Items == null)
            {
                return true;
            }
            return Table.Entries[Position].Items.Length == 0;
        }
    }

    internal NameTable Kind
    {
        get { return Table.Entries[Position].Kind; }
        set { Table.Entries[Position].Kind = value; }
    }

    internal KeyTable Data
    {
        get { return Table.Entries[Position].Data; }
        set { Table.Entries[Position].Data = value; }
    }

    internal TagEntry[] Items
    {
        get { return Table.Entries[Position].Items; }
        set { Table.Entries[Position].Items = value; }
    }

    /// <summary>
    /// int.MaxValue marks a permanent entry whose count is never changed, so it is never freed.
    /// </summary>
    internal void Retain()
    {
        if (Table.Entries[Position].RefCount != int.MaxValue)
        {
            Table.Entries[Position].RefCount++;
        }
    }

    /// <summary>
    /// Frees the table slot when the count reaches zero. Position is then set to -1 in every case,
    /// so this copy must not be used again, though other copies of the struct still hold the old
    /// position.
    /// </summary>
    internal void Release()
    {
        if (Table.Entries[Position].RefCount != int.MaxValue)
        {
            int count = --Table.Entries[Position].RefCount;
            if (count == 0)
            {
                Table.Free(this);
            }
        }
        Position = -1;
    }

    static StoreSlot()
    {
        Empty = default(StoreSlot);
    }
}
#endif

// The entry view of the PropertyBlock rendering (PropertyBlock declared in no copy): nothing compiled uses it; the EntryView that
// ChunkDecoder's navigator makes is RecordCursor (alias; EntryView.cs, out, is RecordCursor member for member).
#if RENVONEX_UNREFERENCED
/// <summary>
/// Each member reads the entry at the block's current position, so a view follows later changes to
/// that position instead of keeping the one it had when created.
/// </summary>
internal struct EntryView
{
    private PropertyBlock block;

    internal EntryView(PropertyBlock block)
    {
        this.block = block;
    }

    internal int Position
    {
        get { return block.Current; }
    }

    internal bool HasValue
    {
        get { return block.Entries[block.Current].HasValue(); }
    }

    internal bool HasChildren
    {
        get { return block.Entries[block.Current].HasChildren(); }
    }

    internal bool IsDirty
    {
        get { return block.Entries[block.Current].IsDirty(); }
    }

    internal bool IsLocked
    {
        get { return block.Entries[block.Current].IsLocked(); }
    }

    internal bool IsHidden
    {
        get { return block.Entries[block.Current].IsHidden(); }
    }

    internal bool IsReadOnly
    {
        get { return block.Entries[block.Current].IsReadOnly(); }
    }

    internal ushort Flags
    {
        get { return block.Entries[block.Current].Flags; }
    }

    internal char Symbol
    {
        // Symbol is narrowed to char, so only its low 16 bits are kept.
        get { return (char)block.Entries[block.Current].Symbol; }
    }

    internal bool HasNoValue
    {
        get { return !block.Entries[block.Current].Values.HasItems(); }
    }

    internal PropertyBlock.AttributeView Attributes
    {
        get { return new PropertyBlock.AttributeView(block); }
    }

    internal bool HasNoAnnotations
    {
        get { return !block.Entries[block.Current].Annotations.HasItems(); }
    }

    internal PropertyBlock.AnnotationView Annotations
    {
        get { return new PropertyBlock.AnnotationView(block); }
    }

    internal void AppendPart(PropertyBlock.PropertyPartMinor part)
    {
        block.Entries[block.Current].AppendPart(part);
    }
}
#endif

internal class ResultEventArgs : System.EventArgs
{
    private readonly EmailMessage result;

    public ResultEventArgs(EmailMessage result)
    {
        this.result = result;
    }

    public EmailMessage Result
    {
        get { return result; }
    }
}

internal class ListTokenizer : System.Collections.Generic.IEnumerator<string>
{
    private int start;
    private int position;
    private readonly string text;

    public ListTokenizer(string text)
    {
        start = 0;
        position = 0;
        this.text = text;
    }

    public char CurrentChar()
    {
        return text[position];
    }

    public char PeekChar(int offset)
    {
        return text[position + offset];
    }

    /// <summary>
    /// Fills tokens from index 0 and returns how many were stored. The caller must size the array
    /// to at least maxCount, and a maxCount of zero or less reads nothing.
    /// </summary>
    public int ReadTokens(int maxCount, string[] tokens)
    {
        int count = 0;
        while (maxCount > 0 && MoveNext())
        {
            tokens[count] = ((System.Collections.Generic.IEnumerator<string>)this).Current;
            maxCount--;
            count++;
        }
        return count;
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            // Both quotes are stripped only when the token is longer than two characters, so an
            // empty quoted string "" comes back as the two quote characters. For example, "INBOX"
            // (7 chars) becomes INBOX.
            string token = text.Substring(start, position - start);
            if (token.Length > 2 && token[0] == '"' && token[token.Length - 1] == '"')
            {
                return token.Substring(1, token.Length - 2);
            }
            return token;
        }
    }

    private bool IsDelimiter(char c)
    {
        switch (c)
        {
            case ' ':
            case '(':
            case ')':
            case '[':
            case ']':
            case '\n':
            case '\r':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Skips leading delimiters, then ends the token at the next delimiter or, for a token that
    /// opens with a double quote, just past the closing quote. Delimiters inside quotes stay in the
    /// token. An unclosed quote runs to the end of the text, and false is returned only once no
    /// non-delimiter character is left.
    /// </summary>
    public bool MoveNext()
    {
        // The post-increment steps past the previous token's end character, so each call resumes
        // after the last token. A first call therefore begins at index 0.
        start = position++;
        while (start < text.Length)
        {
            if (!IsDelimiter(text[start]))
            {
                position = start + 1;
                if (text[start] == '"')
                {
                    while (position < text.Length)
                    {
                        if (text[position] == '"')
                        {
                            position++;
                            return true;
                        }
                        position++;
                    }
                    return true;
                }
                while (position < text.Length)
                {
                    if (IsDelimiter(text[position]))
                    {
                        return true;
                    }
                    position++;
                }
                return true;
            }
            start++;
        }
        return false;
    }

    public void Reset()
    {
        start = 0;
        position = 0;
    }

    string System.Collections.Generic.IEnumerator<string>.Current
    {
        get
        {
            string token = text.Substring(start, position - start);
            if (token.Length > 2 && token[0] == '"' && token[token.Length - 1] == '"')
            {
                return token.Substring(1, token.Length - 2);
            }
            return token;
        }
    }

    public void Dispose()
    {
    }
}

#if RENVONEX_CLIENT_COPIES // CLOSE/LIST commands of the ImapSession2 copy, left out with it (see RenvoNex.Mime.props)
internal class CloseCommandHandler
{
    internal ImapResponseLine ExecuteClose(ImapSession2 session, int timeout)
    {
        string tag = WriteCommand(session);
        // The tagged completion line is the last response, so only its status decides success.
        return ParseResponse(ImapKeywords.FetchHandler.ReadResponses(session, tag, timeout));
    }

    private static string WriteCommand(ImapSession2 session)
    {
        string tag = session.GetCommandQueue().NextTag();
        session.SendBuffer.Write(tag);
        session.SendBuffer.Write((byte)' ');
        // The command keyword is CLOSE, and errors here are reported as CLOSE.
        session.SendBuffer.Write(ImapKeywords.CloseKeyword);
        session.SendBuffer.Write(ImapKeywords.CrlfBytes);
        return tag;
    }

    private static ImapResponseLine ParseResponse(ImapResponseLine[] responses)
    {
        if (responses == null || responses.Length < 1)
        {
            throw new ImapException("Invalid response for CLOSE command");
        }
        ImapResponseLine last = responses[responses.Length - 1];
        if (last.Status == RenvoNex.Implementation.Imap.ImapStatusCode.Ok)
        {
            return last;
        }
        throw new ImapException(last.Status, last.Message);
    }

    public CloseCommandHandler()
    {
    }
}

internal class ListCommandHandler
{
    public RenvoNex.IMap.ImapFolderCollection ExecuteList(ImapSession2 session, string arguments, int timeout)
    {
        string tag = WriteCommand(session, arguments);
        return ParseResponse(session, ImapKeywords.FetchHandler.ReadResponses(session, tag, timeout));
    }

    /// <summary>
    /// Builds folders from untagged LIST lines in the form: * LIST (attributes) delimiter name.
    /// Other untagged replies are skipped, and a tagged reply whose status is the default value
    /// raises an ImapException.
    /// </summary>
    private static RenvoNex.IMap.ImapFolderCollection ParseResponse(ImapSession2 session, ImapResponseLine[] responses)
    {
        RenvoNex.IMap.ImapFolderCollection folders = new RenvoNex.IMap.ImapFolderCollection(session.Client);
        for (int i = 0; i < responses.Length; i++)
        {
            switch (responses[i].TagType)
            {
                case RenvoNex.Implementation.Imap.CommandTagType.StarTag:
                {
                    ImapTokenReader reader = responses[i].BuildLine();
                    // The first token is the untagged marker; the second must be LIST for the line
                    // to be used.
                    reader.MoveNext();
                    if (!reader.MoveNext())
                    {
                        break;
                    }
                    if (string.Compare(reader.CurrentToken(), "LIST", true) != 0)
                    {
                        break;
                    }
                    RenvoNex.IMap.ImapFolder folder = new RenvoNex.IMap.ImapFolder("");
                    // A folder starts selectable as ImapFolder sets it and is changed only by the
                    // attributes found. When the attribute list is empty or missing, the reader
                    // stays where it is before the delimiter and name are read.
                    if (reader.IsListStart() && !reader.IsEmpty())
                    {
                        ImapTokenReader attributes = new ImapTokenReader(reader.CurrentToken());
                        while (attributes.MoveNext())
                        {
                            if (attributes.IsEmpty())
                            {
                                continue;
                            }
                            string attribute = attributes.CurrentToken();
                            if (attribute == null)
                            {
                                continue;
                            }
                            if (attribute == "\\Noinferiors")
                            {
                                folder.NoInferiors = true;
                            }
                            else if (attribute == "\\Noselect")
                            {
                                folder.selectable = false;
                            }
                            else if (attribute == "\\Marked")
                            {
                                folder.marked = true;
                            }
                            else if (attribute == "\\Unmarked")
                            {
                                folder.marked = false;
                            }
                        }
                    }
                    // Moves to the hierarchy delimiter, and then to the encoded name, which is
                    // decoded before the folder is added.
                    reader.MoveNext();
                    folder.delimiter = reader.CurrentToken();
                    reader.MoveNext();
                    folder.name = ImapSession.DecodeFolderName(reader.CurrentToken());
                    folders.Add(folder);
                    break;
                }
                case RenvoNex.Implementation.Imap.CommandTagType.IdentifierTag:
                    if (responses[i].Status == default(RenvoNex.Implementation.Imap.ImapStatusCode))
                    {
                        throw new ImapException(responses[i].Status, responses[i].Message);
                    }
                    break;
            }
        }
        return folders;
    }

    private static string WriteCommand(ImapSession2 session, string arguments)
    {
        string tag = session.GetCommandQueue().NextTag();
        session.SendBuffer.Write(tag);
        session.SendBuffer.Write((byte)' ');
        session.SendBuffer.Write(ImapKeywords.ListKeyword);
        session.SendBuffer.Write((byte)' ');
        // CR and LF are removed so the arguments cannot end the command line early or start a
        // second command.
        session.SendBuffer.Write(arguments == null ? null : arguments.Replace("\r", "").Replace("\n", ""));
        session.SendBuffer.Write(ImapKeywords.CrlfBytes);
        return tag;
    }

    public ListCommandHandler()
    {
    }
}
#endif

internal partial class LoginAuthenticator : Authenticator
{
    private System.Collections.Hashtable pendingCredentials = new System.Collections.Hashtable();

    internal LoginAuthenticator()
    {
    }

    /// <summary>
    /// Two-step LOGIN exchange kept per sessionKey: the first call stores the credential and
    /// answers with the Base64 user name, and the next call for the same key answers with the
    /// Base64 password and forgets the entry. The lock serialises sessions sharing this
    /// authenticator.
    /// </summary>
    public SaslCredential Authenticate(string challenge, System.Net.NetworkCredential credential, object sessionKey)
    {
        lock (pendingCredentials)
        {
            System.Net.NetworkCredential pending = pendingCredentials[sessionKey] as System.Net.NetworkCredential;
            if (pending != null)
            {
                pendingCredentials.Remove(sessionKey);
                // The true flag marks this answer as the final step. Encoding is ASCII, so
                // non-ASCII characters in the password become '?'.
                return new SaslCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(pending.Password)), true);
            }
            if (credential == null)
            {
                // With nothing pending and no credential there is no answer to give, so the caller
                // gets null.
                return null;
            }
            pendingCredentials[sessionKey] = credential;
            string user = credential.UserName;
            string domain = credential.Domain;
            if (domain != null && domain.Length > 0)
            {
                user = domain + "\\" + user;
            }
            return new SaslCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(user)), false);
        }
    }

    public string AuthenticationType
    {
        get { return "LOGIN"; }
    }

    public void CleanupSession(object sessionKey)
    {
    }
}

internal class SaslCredential
{
    private string data;
    private bool isBase64;
    private string[] parts;
    private string domain;
    private bool secure;

    /// <summary>
    /// Empty strings and arrays are stored as null, so callers test only for null.
    /// </summary>
    private static string NullIfEmpty(string value)
    {
        if (value == null || value.Length == 0)
        {
            return null;
        }
        return value;
    }

    private static string[] NullIfEmpty(string[] values)
    {
        if (values == null || values.Length == 0)
        {
            return null;
        }
        return values;
    }

    public SaslCredential(string data)
    {
        this.data = NullIfEmpty(data);
        isBase64 = true;
    }

    public SaslCredential(string data, bool isBase64)
    {
        this.data = NullIfEmpty(data);
        this.isBase64 = isBase64;
    }

    public SaslCredential(string data, bool isBase64, string domain) : this(data, isBase64, domain, false)
    {
    }

    internal SaslCredential(string data, bool isBase64, string domain, bool secure)
    {
        this.data = NullIfEmpty(data);
        this.domain = NullIfEmpty(domain);
        this.isBase64 = isBase64;
        this.secure = secure;
    }

    public string Data
    {
        get { return data; }
    }

    public string Domain
    {
        get { return domain; }
    }

    public bool IsBase64
    {
        get { return isBase64; }
    }

    internal void SetBase64(bool value)
    {
        isBase64 = value;
    }

    public string[] Parts
    {
        get { return parts; }
        set { parts = NullIfEmpty(value); }
    }

    /// <summary>
    /// The secure setting applies only to Base64 data; otherwise this always reports false.
    /// </summary>
    public bool IsSecure
    {
        get
        {
            if (IsBase64)
            {
                return secure;
            }
            return false;
        }
        set { secure = value; }
    }
}

internal class ResultCodes
{
    /// <summary>
    /// Unsigned forms of -4 through -1, e.g. 4294967295 is 0xFFFFFFFF, the 32-bit pattern of -1.
    /// </summary>
    internal const uint ResultMinus4 = 4294967292u;
    internal const uint ResultMinus3 = 4294967293u;
    internal const uint ResultMinus2 = 4294967294u;
    internal const uint ResultMinus1 = 4294967295u;

    public ResultCodes()
    {
    }
}
