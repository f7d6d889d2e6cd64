/*
 * Wraps a header collection for a mail message, exposing typed properties over named headers and
 * turning them into an outgoing header set for a MIME writer. Each property reads the first value
 * stored under its header name and writes through AppendValue, Remove or the string indexer; the
 * four address-list getters create and store empty collections on first read. BuildHeaders and
 * BuildHeaderCollection copy the stored headers, set MIME-Version to 1.0 and strip empty entries
 * from the copy, while the stored collection keeps them. Write, and BeginWrite with EndWrite, send
 * that copy to an IMimeSink and then either hand off to Body or write an empty content stream.
 * WriteState carries the sink and the pending result into OnWriteCompleted on the asynchronous
 * path.
 */
using System;
using System.Globalization;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class MessageHeaders {
    private readonly IMailMessage message;
    /// <summary>
    /// Optional content sent after the headers; while it is null the write methods send an empty
    /// content stream instead.
    /// </summary>
    private AsciiValidator body;
    /// <summary>
    /// Filled only by CollectAddresses and created lazily by ExtraHeaders; BuildHeaders never
    /// copies it into the outgoing headers.
    /// </summary>
    private OutlookHeaderCollection extraHeaders;
    /// <summary>
    /// Backing store that every typed property reads and writes; the collection constructor swaps
    /// in the caller's own instance.
    /// </summary>
    private OutlookHeaderCollection headers = new OutlookHeaderCollection();

    /// <summary>
    /// Adopts the caller's collection itself, so later property writes change that same instance;
    /// message stays null, so the Subject setter falls back to MimeReader's encoding.
    /// </summary>
    internal MessageHeaders(OutlookHeaderCollection headers) {
        this.headers = headers;
    }

    /// <summary>
    /// Keeps message for the Subject setter's encoding choice; headers starts as a fresh empty
    /// collection.
    /// </summary>
    internal MessageHeaders(IMailMessage message) {
        this.message = message;
    }
    /// <summary>
    /// Uses EncodingSettings.Instance as the message whose GetEncoding the Subject setter consults.
    /// </summary>
    internal MessageHeaders() {
        this.message = EncodingSettings.Instance;
    }
    /// <summary>
    /// Null and empty arguments are checked separately so each gets its own exception type; for
    /// example, from "" throws ArgumentException naming from.
    /// </summary>
    internal MessageHeaders(string from, string to) : this() {
        if(from == null) {
            throw new ArgumentNullException("from");
        }
        if(to == null) {
            throw new ArgumentNullException("to");
        }
        if(from == string.Empty) {
            throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "from"), "from");
        }
        if(to == string.Empty) {
            throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "to"), "to");
        }
        this.Sender = new MailAddress(from);
        // The to address goes into a new collection that is stored as the Cc header value.
        MailAddressCollection l = new MailAddressCollection();
        l.Add(to);
        this.Cc = l;
    }
    /// <summary>
    /// Reading Cc first creates and stores an empty collection, so to is added to the stored one.
    /// </summary>
    internal MessageHeaders(MailAddress from, MailAddress to) : this() {
        this.Sender = from;
        this.Cc.Add(to);
    }
    public PriorityLevel3 Priority {
        // Looks under Priority, then XPriority, then Importance and takes the first non-null
        // value; a missing value or an empty string yields Normal, so None comes back only from a
        // stored value.
        get {
            object a = null;
            if(headers.ContainsHeader(HeaderNames.GetName(ErrorCode4.Priority))) {
                a = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Priority));
            }
            if(a == null && headers.ContainsHeader(HeaderNames.GetName(ErrorCode4.XPriority))) {
                a = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.XPriority));
            }
            if(a == null && headers.ContainsHeader(HeaderNames.GetName(ErrorCode4.Importance))) {
                a = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Importance));
            }
            if(a == null) {
                return PriorityLevel3.Normal;
            }
            if(a is string && (string)a == string.Empty) {
                return PriorityLevel3.Normal;
            }
            return (PriorityLevel3)a;
        }
        set {
            // Stores the same value under all three names, which the getter checks in turn.
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Priority), value);
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.XPriority), value);
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Importance), value);
        }
    }
    public ExpandMode Sensitivity {
        // Any stored value that is not an ExpandMode, including a string, reads as Normal.
        get {
            object a = null;
            if(headers.ContainsHeader(HeaderNames.GetName(ErrorCode4.Sensitivity))) {
                a = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Sensitivity));
            }
            if(a is ExpandMode) {
                return (ExpandMode)a;
            }
            return ExpandMode.Normal;
        }
        set {
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Sensitivity), value);
        }
    }
    internal MailAddress Sender {
        get {
            return headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.From)) as MailAddress;
        }
        set {
            // From cannot be cleared here; null throws instead of removing the header.
            if(null == value) {
                throw new ArgumentNullException("value");
            }
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.From), value);
        }
    }
    internal MailAddress ReplyTo {
        get {
            return headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.ReplyTo)) as MailAddress;
        }
        set {
            // Null removes the header rather than storing a null value.
            if(null == value) {
                headers.Remove(HeaderNames.GetName(ErrorCode4.ReplyTo));
            }
            else {
                headers.AppendValue(HeaderNames.GetName(ErrorCode4.ReplyTo), value);
            }
        }
    }
    internal MailAddress Organizer {
        get {
            return headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Organizer)) as MailAddress;
        }
        set {
            if(null == value) {
                headers.Remove(HeaderNames.GetName(ErrorCode4.Organizer));
            }
            else {
                headers.AppendValue(HeaderNames.GetName(ErrorCode4.Organizer), value);
            }
        }
    }
    internal MailAddress ReturnPath {
        get {
            return headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.ReturnPath)) as MailAddress;
        }
        set {
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.ReturnPath), value);
        }
    }
    internal MailAddressCollection To {
        // On first read an empty collection is created and written back through the setter, so Add
        // calls on the returned collection stay in the headers.
        get {
            MailAddressCollection c = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.To)) as MailAddressCollection;
            if(c == null) {
                c = new MailAddressCollection();
                this.To = c;
            }
            return c;
        }
        set {
            // Null is ignored, so the header cannot be cleared this way; an empty collection is
            // removed from the outgoing copy instead.
            if(value == null) {
                return;
            }
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.To), value);
        }
    }
    internal MailAddressCollection Cc {
        // Same lazy creation as To, so reading Cc always leaves a collection stored under its
        // name.
        get {
            MailAddressCollection c = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Cc)) as MailAddressCollection;
            if(c == null) {
                c = new MailAddressCollection();
                this.Cc = c;
            }
            return c;
        }
        set {
            if(value == null) {
                return;
            }
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Cc), value);
        }
    }
    internal MailAddressCollection Authors {
        // Same lazy creation as To; CollectAddresses reads these addresses too.
        get {
            MailAddressCollection c = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Authors)) as MailAddressCollection;
            if(c == null) {
                c = new MailAddressCollection();
                this.Authors = c;
            }
            return c;
        }
        set {
            if(value == null) {
                return;
            }
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Authors), value);
        }
    }
    internal MailAddressCollection Bcc {
        // Same lazy creation as To; an empty collection is dropped from every built copy.
        get {
            MailAddressCollection addressCollection = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Bcc)) as MailAddressCollection;
            if(addressCollection == null) {
                addressCollection = new MailAddressCollection();
                this.Bcc = addressCollection;
            }
            return addressCollection;
        }
        set {
            if(value == null) {
                return;
            }
            headers.AppendValue(HeaderNames.GetName(ErrorCode4.Bcc), value);
        }
    }
    internal string Subject {
        get {
            // Returns null when no EncodedText is stored under Subject.
            EncodedText q = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Subject)) as EncodedText;
            return null == q ? null : q.Text;
        }
        set {
            // A CR or LF would end the header line early, so such text is rejected before anything
            // changes.
            if(value != null && AddressParser.HasCROrLF(value)) {
                throw new ArgumentException("The string is not in the form required for a subject.");
            }
            // Null deletes the subject together with any encoding set on it.
            if(value == null) {
                headers.Remove(HeaderNames.GetName(ErrorCode4.Subject));
                return;
            }
            // The stored EncodedText is reused, so an encoding chosen earlier, by SubjectEncoding
            // or a previous value, stays in force.
            EncodedText q = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Subject)) as EncodedText;
            if(q == null) {
                q = new EncodedText();
                headers.AppendValue(HeaderNames.GetName(ErrorCode4.Subject), q);
            }
            // An encoding is picked only for non-ASCII text when none is set: the message's own
            // encoding if it has one, otherwise MimeReader's, and UTF-8 if either call throws. For
            // example, "Café" with message null takes MimeReader.GetEncoding().
            if(q.Encoding == null && !AsciiValidator.IsAscii(value, false)) {
                try {
                    q.SetEncoding(message != null && message.GetEncoding() != null ? message.GetEncoding() : MimeReader.GetEncoding());
                }
                catch {
                    q.SetEncoding(new UTF8Encoding());
                }
            }
            q.SetText(value);
        }
    }
    internal string MessageId {
        // Stored as a plain string through the indexer; CR or LF is rejected as for Subject, and
        // BuildHeaders drops an empty value.
        get {
            return headers[HeaderNames.GetName(ErrorCode4.MessageId)];
        }
        set {
            if(value != null && AddressParser.HasCROrLF(value)) {
                throw new ArgumentException();
            }
            headers[HeaderNames.GetName(ErrorCode4.MessageId)] = value;
        }
    }
    internal string Comments {
        // Plain string header handled like MessageId: CR or LF throws, an empty value is left out
        // of BuildHeaders.
        get {
            return headers[HeaderNames.GetName(ErrorCode4.Comments)];
        }
        set {
            if(value != null && AddressParser.HasCROrLF(value)) {
                throw new ArgumentException();
            }
            headers[HeaderNames.GetName(ErrorCode4.Comments)] = value;
        }
    }
    internal DateTime Date {
        // DateTime.MinValue means no date is stored; BuildHeaders replaces it with the current
        // local time.
        get {
            DateHeader d = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Date)) as DateHeader;
            if(d != null) return d.GetDate();
            return DateTime.MinValue;
        }
        set {
            // A stored DateHeader is reused, so repeated sets update one entry instead of
            // appending another.
            DateHeader d = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Date)) as DateHeader;
            if(d == null) {
                d = new DateHeader();
                headers.AppendValue(HeaderNames.GetName(ErrorCode4.Date), d);
            }
            d.SetDate(value);
        }
    }
    internal Encoding SubjectEncoding {
        get {
            EncodedText q = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Subject)) as EncodedText;
            if(q == null) {
                return null;
            }
            return q.Encoding;
        }
        set {
            // Creates an empty EncodedText when no subject exists, so an encoding can be chosen
            // before the text; a build still drops the subject while its text is null or empty.
            EncodedText q = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Subject)) as EncodedText;
            if(q == null) {
                q = new EncodedText();
                headers.AppendValue(HeaderNames.GetName(ErrorCode4.Subject), q);
            }
            q.SetEncoding(value);
        }
    }
    internal OutlookHeaderCollection Headers {
        // Recreates the store lazily because the collection constructor can leave the field null;
        // the setter refuses null.
        get {
            return headers ?? (headers = new OutlookHeaderCollection());
        }
        set {
            if(value == null) {
                throw new ArgumentNullException("value");
            }
            headers = value;
        }
    }
    internal OutlookHeaderCollection ExtraHeaders {
        // Kept apart from headers, so the X-Sender and X-Receiver entries reach only code that
        // reads this property.
        get {
            return extraHeaders ?? (extraHeaders = new OutlookHeaderCollection());
        }
    }
    /// <summary>
    /// Once set, Body cannot go back to null; while it is non-null the write methods hand the
    /// content to it.
    /// </summary>
    internal virtual AsciiValidator Body {
        get {
            return body;
        }
        set {
            if(value == null) {
                throw new ArgumentNullException("value");
            }
            body = value;
        }
    }
    /// <summary>
    /// Takes other's built copy, which has MIME-Version set and empty entries removed; building it
    /// also stores empty address collections in other's own headers.
    /// </summary>
    internal void CopyFrom(MessageHeaders other) {
        headers = other.BuildHeaderCollection();
    }
    /// <summary>
    /// Puts the headers of other onto these: a name found in other replaces every value of that name
    /// here; the other names stay.
    /// </summary>
    internal void Merge(OutlookHeaderCollection other) {
        foreach(string name in other.AllKeys) {
            headers.Remove(name);
        }
        headers.Add(other);
    }
    /// <summary>
    /// Does its work only on asynchronous completion; a synchronous one returns at once because
    /// BeginWrite closes the stream and completes the result inline.
    /// </summary>
    internal void OnWriteCompleted(IAsyncResult result) {
        Exception e = null;
        if(result.CompletedSynchronously) {
            return;
        }
        WriteState state = (WriteState)result.AsyncState;
        try {
            // Any failure ending or closing the stream is captured and passed to Complete so that
            // EndWrite can rethrow it.
            state.Writer.EndGetContentStream(result).Close();
        }
        catch(Exception ae) {
            e = ae;
        }
        state.Result.Complete(e);
    }
    /// <summary>
    /// Headers are written first in every case; with a Body the returned IAsyncResult comes from
    /// Body, and EndWrite hands it back to Body.EndSend.
    /// </summary>
    internal virtual IAsyncResult BeginWrite(IMimeSink writer, bool allowUnicode, AsyncCallback callback, object state) {
        OutlookHeaderCollection outgoing = BuildHeaders(allowUnicode);
        writer.WriteHeaders(outgoing);
        if(Body != null) {
            return Body.BeginSend(writer, callback, state);
        }
        // Without a Body the content is an empty stream that is opened and closed; the result
        // completes here or in OnWriteCompleted, depending on how BeginGetContentStream finished.
        AsyncOperationResult result = new AsyncOperationResult(this, state, callback);
        IAsyncResult writeResult = writer.BeginGetContentStream(new AsyncCallback(OnWriteCompleted), new WriteState(writer, result));
        if(writeResult.CompletedSynchronously) {
            writer.EndGetContentStream(writeResult).Close();
            result.Complete(null);
        }
        return result;
    }
    internal virtual void EndWrite(IAsyncResult asyncResult) {
        if(null == asyncResult) {
            throw new ArgumentNullException("asyncResult");
        }
        // Body is checked again to pick the matching End method, so it must be the same as when
        // BeginWrite ran.
        if(Body != null) {
            Body.EndSend(asyncResult);
            return;
        }
        AsyncOperationResult result = asyncResult as AsyncOperationResult;
        // Only a result created by this instance's BeginWrite is accepted.
        if(result == null || result.GetRequestOwner() != this) {
            throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.");
        }
        // GetRanInline works as the ended flag: the first call sets it after waiting, so a second
        // call on the same result throws.
        if(result.GetRanInline()) {
            throw new InvalidOperationException(string.Format("{0} can only be called once for each asynchronous operation.", "EndSend"));
        }
        // Blocks until Complete has run; an Exception stored as the result value is rethrown to
        // the caller.
        result.WaitForResult();
        result.SetRanInline(true);
        if(result.GetResultValue() is Exception) {
            throw (Exception)result.GetResultValue();
        }
    }
    internal virtual void Write(IMimeSink writer, bool allowUnicode) {
        OutlookHeaderCollection outgoing = BuildHeaders(allowUnicode);
        writer.WriteHeaders(outgoing);
        if(Body != null) {
            // The flag is true only for non-multipart media types, compared case-insensitively:
            // "text/plain" gives true, "Multipart/Mixed" false.
            bool flag = !Body.ContentType.MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture);
            Body.Send(writer, flag);
            return;
        }
        // With no Body an empty content stream is opened and closed at once.
        writer.GetContentStream().Close();
    }
    /// <summary>
    /// Unlike BuildHeaders, this leaves Date, From, Sensitivity and body headers untouched, and it
    /// drops the priority headers only for a stored None.
    /// </summary>
    internal OutlookHeaderCollection BuildHeaderCollection() {
        OutlookHeaderCollection outlookHeaderCollection = new OutlookHeaderCollection();
        if(headers != null && headers.Count > 0) {
            outlookHeaderCollection.Add(headers);
        }
        // MIME-Version is set on every copy, whatever the stored headers held.
        outlookHeaderCollection[HeaderNames.GetName(ErrorCode4.MimeVersion)] = "1.0";
        if(this.Cc.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Cc));
        }
        if(this.Bcc.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Bcc));
        }
        if(this.Authors.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Authors));
        }
        if(this.To.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.To));
        }
        // Priority reads as Normal when nothing is stored, so the three names are removed only
        // when None was stored.
        if(this.Priority == PriorityLevel3.None) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.XPriority));
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Priority));
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Importance));
        }
        if(string.IsNullOrEmpty(this.Subject)) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Subject));
        }
        return outlookHeaderCollection;
    }
    /// <summary>
    /// Sender must be set, since its encoded form is read without a check. Old X-Receiver entries
    /// are removed first so repeated calls do not pile them up; then one is added for each address
    /// in Cc, Bcc and Authors, in that order.
    /// </summary>
    internal void CollectAddresses(bool flag) {
        ExtraHeaders[HeaderNames.GetName(ErrorCode4.XSender)] = Sender.ToEncodedHeader();
        ExtraHeaders.Remove(HeaderNames.GetName(ErrorCode4.XReceiver));
        foreach(MailAddress memberAddress in Cc)
            ExtraHeaders.Add(HeaderNames.GetName(ErrorCode4.XReceiver), memberAddress.ToEncodedHeader());
        foreach(MailAddress memberAddress in Bcc)
            ExtraHeaders.Add(HeaderNames.GetName(ErrorCode4.XReceiver), memberAddress.ToEncodedHeader());
        foreach(MailAddress singleRecipient in Authors)
            ExtraHeaders.Add(HeaderNames.GetName(ErrorCode4.XReceiver), singleRecipient.ToEncodedHeader());
    }
    /// <summary>
    /// Returns a fresh copy; the stored headers change only through the Date default and the empty
    /// address collections that the checks create.
    /// </summary>
    internal OutlookHeaderCollection BuildHeaders(bool allowUnicode) {
        // An unset date is filled with DateTime.Now in the stored headers, so later builds reuse
        // that same time.
        if(Date == DateTime.MinValue) {
            Date = DateTime.Now;
        }
        OutlookHeaderCollection outlookHeaderCollection = new OutlookHeaderCollection();
        outlookHeaderCollection.Add(Headers);
        // With a Body the stored content headers give way to the body's own; for a non-multipart
        // body each of its header names replaces the same name in the copy, while a multipart
        // body's headers are not merged here.
        if(body != null) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.ContentType));
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.ContentTransferEncoding));
            if(!Body.ContentType.MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture)) {
                foreach(string key in Body.Headers.OutllookKey) {
                    outlookHeaderCollection.Remove(key);
                }
                outlookHeaderCollection.Add(Body.Headers);
            }
        }
        outlookHeaderCollection[HeaderNames.GetName(ErrorCode4.MimeVersion)] = "1.0";
        // Reading Cc, Bcc, Authors and To creates and stores an empty collection when none exists, so
        // these checks add an entry to the stored headers before the empty one is removed from the
        // copy.
        if(this.Cc.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Cc));
        }
        if(this.Bcc.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Bcc));
        }
        if(this.Authors.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Authors));
        }
        if(this.To.Count < 1) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.To));
        }
        // Normal also covers a missing or non-ExpandMode value, so Sensitivity goes out only for
        // other values.
        if(this.Sensitivity == ExpandMode.Normal) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Sensitivity));
        }
        if(Date == DateTime.MinValue) {
            Date = DateTime.Now;
        }
        if(string.IsNullOrEmpty(this.Subject)) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Subject));
        }
        if(string.IsNullOrEmpty(this.MessageId)) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.MessageId));
        }
        if(string.IsNullOrEmpty(this.Comments)) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Comments));
        }
        // From is dropped when no MailAddress is stored or it has neither an address nor a display
        // name.
        if(Sender == null || (string.IsNullOrEmpty(Sender.Address) && string.IsNullOrEmpty(Sender.DisplayName))) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.From));
        }
        // ReplyTo and Organizer go out only when a MailAddress is stored under their names.
        if(ReplyTo == null) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.ReplyTo));
        }
        if(Organizer == null) {
            outlookHeaderCollection.Remove(HeaderNames.GetName(ErrorCode4.Organizer));
        }
        return outlookHeaderCollection;
    }
    /// <summary>
    /// Carries the sink and the pending result through BeginGetContentStream's state object to
    /// OnWriteCompleted.
    /// </summary>
    internal class WriteState {
        internal AsyncOperationResult Result;
        internal IMimeSink Writer;
        internal WriteState(IMimeSink writer, AsyncOperationResult result) {
            Writer = writer;
            Result = result;
        }
    }
}
