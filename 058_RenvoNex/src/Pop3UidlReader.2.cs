/// <summary>
/// Fetches POP3 UIDL data, for one message or for the whole mailbox, and turns the server's reply
/// into pairs of message number and unique id. GetMessageInfo and GetMessageInfos first write the
/// command bytes to the session through WriteUidlCommand. They then pass that same session and the
/// returned verb text to a Pop3Constants.Component15 call, whose result goes to ParseMessageInfo or
/// ParseMessageInfos. Writing comes before the reply is requested, so the order of the two steps
/// inside each public method must stay as it is. The instance holds no fields and the helpers are
/// static, so one reader can serve any session.
/// </summary>
internal class Pop3UidlReader {
  internal Pop3UidlReader() {
  }
  /// <summary>
  /// Expects the status reply first and one closing entry last, and parses only the entries between
  /// them. For example [status True, "1 abc", "2 def", closing] yields (1,"abc") and (2,"def"). A
  /// null array or fewer than two entries throws. Exactly two entries give an empty collection.
  /// </summary>
  static RenvoNex.Pop3.Pop3MessageInfoCollection ParseMessageInfos(CommandResponse[] responses) {
    RenvoNex.Pop3.Pop3MessageInfoCollection infos;
    int i;
    ImapTokenReader reader;
    string[] tokens;
    long number;
    string uid;
    if (responses == null || responses.Length < 2) {
      throw new Pop3Exception("The server returned an invalid response for the UIDL command.");
    }
    infos = new RenvoNex.Pop3.Pop3MessageInfoCollection();
    // A failed status returns an empty collection instead of throwing, unlike ParseMessageInfo.
    if (responses[0].Status != TripleState.True) {
      return infos;
    }
    if (responses.Length <= 2) {
      return infos;
    }
    // Starting at 1 skips the status entry, and stopping before Length-1 leaves out the closing
    // entry.
    for (i = 1; i < responses.Length-1; i++) {
      reader = responses[i].OpenTokens();
      tokens = new string[2];
      // Entries with fewer than two tokens are passed over without error.
      if (2 == reader.ReadTokens(2, tokens)) {
        number = 0L;
        // Any failure while parsing or adding drops only this entry, and the loop goes on. An
        // entry "x abc" is skipped while its neighbours are still collected.
        try {
          number = long.Parse(tokens[0]);
          uid = tokens[1];
          infos.Add(new MessageInfo((int) number, uid));
        }
        catch {}
      }
    }
    return infos;
  } // ParseMessageInfos
  /// <summary>
  /// Parses a single-message reply. A status other than True throws with the reply text.
  /// reader.MoveNext() steps past the first token, so for tokens "+OK 3 xyz" the result is message
  /// 3 with uid "xyz".
  /// </summary>
  static MessageInfo ParseMessageInfo(CommandResponse response) {
    ImapTokenReader reader;
    string[] tokens;
    long number;
    string uid;
    if (response.Status != TripleState.True) {
      throw new Pop3Exception(TripleState.False, response.ToString(), true);
    }
    reader = response.OpenTokens();
    reader.MoveNext();
    tokens = new string[2];
    // Fewer than two tokens after the skipped one also throws with the reply text.
    if (2 != reader.ReadTokens(2, tokens)) {
      throw new Pop3Exception(TripleState.False, response.ToString(), true);
    }
    // A number that does not parse becomes a Pop3Exception, and the original exception is not
    // kept.
    try {
      number = long.Parse(tokens[0]);
      uid = tokens[1];
      return new MessageInfo((int) number, uid);
    }
    catch (System.Exception) {
      throw new Pop3Exception("Unexcpected server reply");
    }
  } // ParseMessageInfo
  /// <summary>
  /// Writes the verb, one space byte, the uid as given, then CRLF, in that order. The returned text
  /// is just "UIDL", so the uid is not part of the string handed on with the session.
  /// </summary>
  static string WriteUidlCommand(SaslClientSession session, string uid) {
    string command;
    command = "UIDL";
    session.gze().xjt(Pop3Constants.UidlVerb);
    session.gze().xjt((byte) ' ');
    session.gze().xjt(uid);
    session.gze().xjt(Pop3Constants.CrlfBytes);
    return command;
  } // WriteUidlCommand
  /// <summary>
  /// Same as the overload above but with no argument, asking for the whole listing.
  /// </summary>
  static string WriteUidlCommand(SaslClientSession session) {
    string command;
    command = "UIDL";
    session.gze().xjt(Pop3Constants.UidlVerb);
    session.gze().xjt(Pop3Constants.CrlfBytes);
    return command;
  } // WriteUidlCommand
  /// <summary>
  /// The single reply from tdk must carry status True and at least two tokens after the first, or
  /// ParseMessageInfo throws.
  /// </summary>
  internal MessageInfo GetMessageInfo(SaslClientSession session, string uid) {
    string command;
    command = WriteUidlCommand(session, uid);
    return ParseMessageInfo(Pop3Constants.Component15.tdk(session, command));
  } // GetMessageInfo
  /// <summary>
  /// Entries that fail to parse are dropped, so the returned collection may hold fewer items than
  /// the server listed.
  /// </summary>
  internal RenvoNex.Pop3.Pop3MessageInfoCollection GetMessageInfos(SaslClientSession session) {
    string command;
    command = WriteUidlCommand(session);
    return ParseMessageInfos(Pop3Constants.Component15.tdm(session, command));
  } // GetMessageInfos
} // Pop3UidlReader
/// <summary>
/// Two-step LOGIN exchange kept per session object. The first call answers with the user name and
/// remembers the credential. The second answers with the password and forgets it. The challenge
/// text is ignored in both steps.
/// </summary>
internal class LoginAuthentication : AuthMechanism {
  /// <summary>
  /// Maps a session object to the credential waiting for its second step. Hashtable rejects a null
  /// key, so session must not be null. Release does nothing, so an unfinished exchange stays here
  /// until the next call for that session.
  /// </summary>
  System.Collections.Hashtable pendingCredentials = new System.Collections.Hashtable();
  internal LoginAuthentication() {
  }
  public void Release(object session) {
    return;
  } // Release
  public EncodedCredential GetResponse(string challenge, System.Net.NetworkCredential credential, object session) {
    string userName, domain;
    EncodedCredential response;
    System.Collections.Hashtable lockObject;
    // Every read and write of pendingCredentials happens under this lock, so concurrent sessions
    // cannot interleave a lookup and an update.
    System.Threading.Monitor.Enter(lockObject = pendingCredentials);
    try {
      var stored=pendingCredentials[session];
      var pending=stored as System.Net.NetworkCredential;
      // No pending entry means this is the first step. A null credential then gives a null
      // response and stores nothing.
      if (null == pending) {
        if (credential == null) {
          response = null;
        }
        else {
          pendingCredentials[session] = credential;
          userName = credential.UserName;
          domain = credential.Domain;
          // A non-empty domain is joined with a backslash: domain "corp", user "bob" gives
          // "corp\bob", which is ASCII-encoded and then Base64-encoded.
          if ((domain != null) && domain.Length > 0) {
            userName = domain + @"\" + userName;
          }
          response = new EncodedCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(userName)), false);
        }
      }
      else {
        // The entry is removed before the password is sent, so the next call for this session
        // starts a new exchange at step one. The true flag marks this as the second response.
        pendingCredentials.Remove(session);
        response = new EncodedCredential(System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(pending.Password)), true);
      }
    }
    finally {
      System.Threading.Monitor.Exit(lockObject);
    }
    return response;
  } // GetResponse
  public string Name {
    get {
      return "LOGIN";
    }
  } // Name
} // LoginAuthentication
/// <summary>
/// Builds the single PLAIN response in one call and keeps no state between calls. credential must
/// not be null, because its fields are read with no check.
/// </summary>
internal class PlainAuthentication : AuthMechanism2 {
  System.Collections.Hashtable syncRoot = new System.Collections.Hashtable();
  internal PlainAuthentication() {
  }
  public void Release(object session) {
    return;
  } // Release
  public EncodedCredential GetResponse(string challenge, System.Net.NetworkCredential credential, object session) {
    string userName, domain;
    string encoded;
    System.Collections.Hashtable lockObject;
    System.Threading.Monitor.Enter(lockObject = syncRoot);
    try {
      userName = credential.UserName;
      domain = credential.Domain;
      if ((domain != null) && domain.Length > 0) {
        userName = domain + @"\" + userName;
      }
      // The layout is an empty first field, a NUL, the user, a NUL, then the password, UTF-8 and
      // then Base64. User "bob", domain "corp", password "pw" gives "\0corp\bob\0pw" before
      // encoding.
      encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("\0" + userName + "\0" + credential.Password));
    }
    finally {
      System.Threading.Monitor.Exit(lockObject);
    }
    return new EncodedCredential(encoded, false);
  } // GetResponse
  public string Name {
    get {
      return "PLAIN";
    }
  } // Name
} // PlainAuthentication
/// <summary>
/// Immutable pair of two strings. Neither may be null, and Clone and ToString both use the fields
/// as stored.
/// </summary>
[System.Serializable]
internal class NameValuePair {
  string value;
  string name;
  /// <summary>
  /// name is checked before value, so with both null the exception names "name".
  /// </summary>
  public NameValuePair(string name, string value) {
    if (name != null) {
      if (value != null) {
        this.name = name;
        this.value = value;
      }
      else {
        throw new System.ArgumentNullException("value");
      }
    }
    else {
      throw new System.ArgumentNullException("name");
    }
  } // .ctor
  public string Value {
    get {
      return name;
    }
  } // Value
  public string Name {
    get {
      return value;
    }
  } // Name
  /// <summary>
  /// Builds a new instance through the constructor from the stored fields.
  /// </summary>
  public NameValuePair Clone() {
    return new NameValuePair(name, value);
  } // Clone
  /// <summary>
  /// Stored name "Subject" and value "Hi" give "Subject: Hi".
  /// </summary>
  public override string ToString() {
    return name + ": " + value;
  } // ToString
} // NameValuePair
/// <summary>
/// Closed set of header kinds, each identified only by a Guid. The private constructor means the
/// static instances are the only values. Equality and hashing use just the Guid, so two instances
/// with the same Guid would compare equal.
/// </summary>
internal sealed class HeaderType {
  System.Guid id;
  private HeaderType(System.Guid id) {
    this.id = id;
  } // .ctor
  /// <summary>
  /// Any object that is not a HeaderType, null included, is unequal.
  /// </summary>
  public override bool Equals(object obj) {
    HeaderType other;
    other = obj as HeaderType;
    if (other == null) {
      return false;
    }
    return id == other.id;
  } // Equals
  public override int GetHashCode() {
    return id.GetHashCode();
  } // GetHashCode
  /// <summary>
  /// Known instances print their header field name. Any other instance prints the Guid in brackets.
  /// </summary>
  public override string ToString() {
    if (names.Contains(this)) {
      return names[this] as string;
    }
    else {
      return "[HeaderType: " + id + "]";
    }
  } // ToString
  static System.Collections.Hashtable names;
  /// <summary>
  /// Creates each instance with its own fixed Guid, then fills the name table. The instances must
  /// exist before names.Add uses them as keys, so this order is required.
  /// </summary>
  static HeaderType() {
    inReplyTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722600}"));
    xMailer = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722601}"));
    xConfirmReadingTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722602}"));
    references = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722603}"));
    to = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722604}"));
    subject = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722605}"));
    replyTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722606}"));
    sender = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722607}"));
    returnPath = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722608}"));
    received = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722609}"));
    newsgroups = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260A}"));
    mimeVersion = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260B}"));
    messageId = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260C}"));
    followupTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260D}"));
    from = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260E}"));
    date = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB72260F}"));
    contentTransferEncoding = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722610}"));
    contentType = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722611}"));
    comments = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722612}"));
    cc = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722613}"));
    bcc = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722614}"));
    approvedBy = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722615}"));
    apparentlyTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722616}"));
    importanceType = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722617}"));
    sensitivity = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722618}"));
    dispositionNotificationTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722619}"));
    returnReceiptTo = new HeaderType(new System.Guid("{83E7B4E7-D446-4113-90A7-878AFB722620}"));
    // Keys are HeaderType objects. For non-string keys the string comparer falls back to the key's
    // own Equals and GetHashCode, which here compare Guids. Add throws on a duplicate key, so each
    // instance may be listed once only.
    names = new System.Collections.Hashtable(System.StringComparer.InvariantCultureIgnoreCase);
    names.Add(xMailer, "X-Mailer");
    names.Add(apparentlyTo, "Apparently-To");
    names.Add(approvedBy, "Approved-By");
    names.Add(bcc, "Bcc");
    names.Add(cc, "Cc");
    names.Add(comments, "Comments");
    names.Add(contentTransferEncoding, "Content-Transfer-Encoding");
    names.Add(contentType, "Content-Type");
    names.Add(date, "Date");
    names.Add(followupTo, "Followup-To");
    names.Add(from, "From");
    names.Add(inReplyTo, "In-Reply-To");
    names.Add(messageId, "Message-ID");
    names.Add(mimeVersion, "MIME-Version");
    names.Add(newsgroups, "Newsgroups");
    names.Add(received, "Received");
    names.Add(references, "References");
    names.Add(replyTo, "Reply-To");
    names.Add(returnPath, "Return-Path");
    names.Add(sender, "Sender");
    names.Add(subject, "Subject");
    names.Add(to, "To");
    names.Add(xConfirmReadingTo, "X-Confirm-Reading-To");
    names.Add(importanceType, "Importance");
    names.Add(sensitivity, "Sensitivity");
    names.Add(dispositionNotificationTo, "Disposition-Notification-To");
    names.Add(returnReceiptTo, "Return-Receipt-To");
  } // .cctor
  static HeaderType inReplyTo;
  static HeaderType xMailer;
  static HeaderType xConfirmReadingTo;
  static HeaderType references;
  static HeaderType to;
  static HeaderType subject;
  static HeaderType replyTo;
  static HeaderType sender;
  static HeaderType returnPath;
  static HeaderType received;
  static HeaderType newsgroups;
  static HeaderType mimeVersion;
  static HeaderType messageId;
  static HeaderType followupTo;
  static HeaderType from;
  static HeaderType date;
  static HeaderType contentTransferEncoding;
  static HeaderType contentType;
  static HeaderType comments;
  static HeaderType cc;
  static HeaderType bcc;
  static HeaderType approvedBy;
  static HeaderType apparentlyTo;
  static HeaderType importanceType;
  static HeaderType sensitivity;
  static HeaderType dispositionNotificationTo;
  static HeaderType returnReceiptTo;
  public static HeaderType InReplyTo {
    get {
      return inReplyTo;
    }
  } // InReplyTo
  public static HeaderType MessageId {
    get {
      return messageId;
    }
  } // MessageId
  public static HeaderType MimeVersion {
    get {
      return mimeVersion;
    }
  } // MimeVersion
  public static HeaderType Newsgroups {
    get {
      return newsgroups;
    }
  } // Newsgroups
  public static HeaderType Received {
    get {
      return received;
    }
  } // Received
  public static HeaderType ReturnPath {
    get {
      return returnPath;
    }
  } // ReturnPath
  public static HeaderType Sender {
    get {
      return sender;
    }
  } // Sender
  public static HeaderType ReplyTo {
    get {
      return replyTo;
    }
  } // ReplyTo
  public static HeaderType Subject {
    get {
      return subject;
    }
  } // Subject
  public static HeaderType To {
    get {
      return to;
    }
  } // To
  public static HeaderType References {
    get {
      return references;
    }
  } // References
  public static HeaderType XMailer {
    get {
      return xMailer;
    }
  } // XMailer
  public static HeaderType XConfirmReadingTo {
    get {
      return xConfirmReadingTo;
    }
  } // XConfirmReadingTo
  public static HeaderType ImportanceType {
    get {
      return importanceType;
    }
  } // ImportanceType
  public static HeaderType Sensitivity {
    get {
      return sensitivity;
    }
  } // Sensitivity
  public static HeaderType Comments {
    get {
      return comments;
    }
  } // Comments
  public static HeaderType ContentType {
    get {
      return contentType;
    }
  } // ContentType
  public static HeaderType ContentTransferEncoding {
    get {
      return contentTransferEncoding;
    }
  } // ContentTransferEncoding
  public static HeaderType Date {
    get {
      return date;
    }
  } // Date
  public static HeaderType From {
    get {
      return from;
    }
  } // From
  public static HeaderType FollowupTo {
    get {
      return followupTo;
    }
  } // FollowupTo
  public static HeaderType Cc {
    get {
      return cc;
    }
  } // Cc
  public static HeaderType Bcc {
    get {
      return bcc;
    }
  } // Bcc
  public static HeaderType ApprovedBy {
    get {
      return approvedBy;
    }
  } // ApprovedBy
  public static HeaderType ApparentlyTo {
    get {
      return apparentlyTo;
    }
  } // ApparentlyTo
  public static HeaderType DispositionNotificationTo {
    get {
      return dispositionNotificationTo;
    }
  } // DispositionNotificationTo
  public static HeaderType ReturnReceiptTo {
    get {
      return returnReceiptTo;
    }
  } // ReturnReceiptTo
  /// <summary>
  /// Gives the header field name, or the bracketed Guid for an unknown instance. A null HeaderType
  /// throws here, because ToString is called on it.
  /// </summary>
  public static implicit operator string(HeaderType headerType) {
    return headerType.ToString();
  } // operator string
} // HeaderType
