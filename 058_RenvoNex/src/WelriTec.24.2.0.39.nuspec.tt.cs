/*
 * Holds an outgoing mail message's header values in one header collection, keyed through
 * AttributeKeys.GetKey, and exposes typed properties that read and write those entries.
 * Recipient-list properties create and store an empty collection the first time they are read, so
 * callers can add to them directly. GetHeaders and BuildHeaders each return a new collection built
 * from the stored headers, with empty or unset entries removed and MIME-Version forced to "1.0".
 * WriteTo and BeginWriteTo/EndWriteTo write those headers to a BodyStream, then either the body or
 * an empty content stream. An async write is finished through OnSendCompleted and AsyncSendState.
 */
using System;
using System.Globalization;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class EmailMessage
{
    /// <summary>
    /// Read only by the Subject setter, which uses this item's encoding for non-ASCII subjects. It
    /// stays null when the message is built from a header collection or an IMailItem of null.
    /// </summary>
    private readonly IMailItem mailItem;
    /// <summary>
    /// When null, writing the message sends the headers followed by an empty content stream.
    /// </summary>
    private MimeEntity3 body;
    /// <summary>
    /// Filled by PrepareHeaders and created lazily by ExtraHeaders. Neither GetHeaders nor
    /// BuildHeaders reads it.
    /// </summary>
    private OutlookHeaderCollection extraHeaders;
    private OutlookHeaderCollection headers = new OutlookHeaderCollection();

    internal EmailMessage(OutlookHeaderCollection headers)
    {
        // Stores the caller's collection itself, not a copy, so later property writes change that
        // same collection.
        this.headers = headers;
    }

    internal EmailMessage(IMailItem mailItem)
    {
        this.mailItem = mailItem;
    }

    internal EmailMessage()
    {
        this.mailItem = EncodingDefaults.Default;
    }

    /// <summary>
    /// Null is checked before empty, so null gives ArgumentNullException and "" gives
    /// ArgumentException.
    /// </summary>
    internal EmailMessage(string from, string to)
        : this()
    {
        if (from == null)
            throw new ArgumentNullException("from");

        if (to == null)
            throw new ArgumentNullException("to");

        if (from == string.Empty)
            throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "from"), "from");

        if (to == string.Empty)
            throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "to"), "to");

        this.From = new RenvoNex.MailAddress(from);
        // The single address goes into a new collection that replaces any stored Cc entry.
        var addresss = new RenvoNex.MailAddressCollection();
        addresss.Add(to);
        this.Cc = addresss;
    }

    internal EmailMessage(RenvoNex.MailAddress from, RenvoNex.MailAddress to)
        : this()
    {
        this.From = from;
        // The Cc getter creates and stores an empty collection on first read, so this Add lands in
        // the headers.
        this.Cc.Add(to);
    }

    public BodyPart2 Priority
    {
        get
        {
            // The three keys are tried in order: X-Priority, then Priority, then Importance, and
            // the first non-null value wins. For example, with no X-Priority entry and Priority
            // holding High, the result is High.
            object value = null;
            if (this.headers.ContainsKey(AttributeKeys.GetKey(SearchScope.XPriority)))
                value = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.XPriority));

            if (value == null && this.headers.ContainsKey(AttributeKeys.GetKey(SearchScope.Priority)))
                value = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Priority));

            if (value == null && this.headers.ContainsKey(AttributeKeys.GetKey(SearchScope.Importance)))
                value = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Importance));

            if (value == null)
                return BodyPart2.Normal;

            // A missing value and an empty string both mean Normal. Any other value must be a
            // boxed BodyPart2, or the cast below throws InvalidCastException.
            if (value is string && (string)value == string.Empty)
                return BodyPart2.Normal;

            return (BodyPart2)value;
        }
        set
        {
            // All three keys get the same value, which keeps them consistent for the getter's
            // fallback order.
            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.XPriority), value);
            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Priority), value);
            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Importance), value);
        }
    }

    public AnnotationCollection Sensitivity
    {
        get
        {
            object value = null;
            if (this.headers.ContainsKey(AttributeKeys.GetKey(SearchScope.Sensitivity)))
                value = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Sensitivity));

            // A missing entry, a null or a value of any other type all read as None.
            if (value is AnnotationCollection)
                return (AnnotationCollection)value;

            return AnnotationCollection.None;
        }
        set
        {
            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Sensitivity), value);
        }
    }

    internal RenvoNex.MailAddress From
    {
        get
        {
            // Returns null when the entry is missing or holds another type.
            return this.headers.GetValue(AttributeKeys.GetKey(SearchScope.From)) as RenvoNex.MailAddress;
        }
        set
        {
            // Unlike ReplyTo and Sender, null is rejected here instead of removing the entry.
            if (value == null)
                throw new ArgumentNullException("value");

            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.From), value);
        }
    }

    internal RenvoNex.MailAddress ReplyTo
    {
        get
        {
            return this.headers.GetValue(AttributeKeys.GetKey(SearchScope.ReplyTo)) as RenvoNex.MailAddress;
        }
        set
        {
            // Null removes the entry, so GetHeaders later leaves Reply-To out.
            if (value == null)
            {
                this.headers.Remove(AttributeKeys.GetKey(SearchScope.ReplyTo));
                return;
            }

            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.ReplyTo), value);
        }
    }

    internal RenvoNex.MailAddress Sender
    {
        get
        {
            return this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Sender)) as RenvoNex.MailAddress;
        }
        set
        {
            if (value == null)
            {
                this.headers.Remove(AttributeKeys.GetKey(SearchScope.Sender));
                return;
            }

            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Sender), value);
        }
    }

    internal RenvoNex.MailAddress ReturnPath
    {
        get
        {
            return this.headers.GetValue(AttributeKeys.GetKey(SearchScope.ReturnPath)) as RenvoNex.MailAddress;
        }
        set
        {
            // Null is stored as is rather than removed, and GetHeaders has no rule that drops
            // Return-Path.
            this.headers.SetValue(AttributeKeys.GetKey(SearchScope.ReturnPath), value);
        }
    }

    internal RenvoNex.MailAddressCollection To
    {
        get
        {
            // Lazily creates an empty list and stores it through the setter, so later Add calls on
            // the returned list persist.
            var addresses = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.To)) as RenvoNex.MailAddressCollection;
            if (addresses == null)
            {
                addresses = new RenvoNex.MailAddressCollection();
                this.To = addresses;
            }

            return addresses;
        }
        set
        {
            // Null is ignored, so assigning null never clears the recipients.
            if (value != null)
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.To), value);
        }
    }

    internal RenvoNex.MailAddressCollection Cc
    {
        get
        {
            // Same lazy creation as To.
            var addresses = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Cc)) as RenvoNex.MailAddressCollection;
            if (addresses == null)
            {
                addresses = new RenvoNex.MailAddressCollection();
                this.Cc = addresses;
            }

            return addresses;
        }
        set
        {
            if (value != null)
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Cc), value);
        }
    }

    internal RenvoNex.MailAddressCollection Bcc
    {
        get
        {
            // Same lazy creation as To.
            var addresses = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Bcc)) as RenvoNex.MailAddressCollection;
            if (addresses == null)
            {
                addresses = new RenvoNex.MailAddressCollection();
                this.Bcc = addresses;
            }

            return addresses;
        }
        set
        {
            if (value != null)
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Bcc), value);
        }
    }

    internal RenvoNex.MailAddressCollection ExtraRecipients
    {
        get
        {
            // Same lazy creation as To.
            var addresses = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.ExtraRecipients)) as RenvoNex.MailAddressCollection;
            if (addresses == null)
            {
                addresses = new RenvoNex.MailAddressCollection();
                this.ExtraRecipients = addresses;
            }

            return addresses;
        }
        set
        {
            if (value != null)
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.ExtraRecipients), value);
        }
    }

    internal string Subject
    {
        get
        {
            // The subject is stored as an EncodedText, and only its Text is exposed here.
            var subject = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Subject)) as EncodedText;
            if (subject == null)
                return null;

            return subject.Text;
        }
        set
        {
            // A subject must fit on one header line, so any line break is rejected before anything
            // changes.
            if (value != null && DateTimeFormatter.ContainsLineBreak(value))
                throw new ArgumentException("The string is not in the form required for a subject.");

            if (value == null)
            {
                this.headers.Remove(AttributeKeys.GetKey(SearchScope.Subject));
                return;
            }

            // An existing EncodedText is reused, so an encoding set earlier through
            // SubjectEncoding is kept.
            var subject = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Subject)) as EncodedText;
            if (subject == null)
            {
                subject = new EncodedText();
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Subject), subject);
            }

            // An encoding is picked only when none is set and the text is not ASCII. For example,
            // "Hello" leaves Encoding null, while "Grüße" with a null mailItem gets
            // MimeParser.DefaultEncoding().
            if (subject.Encoding == null && !MimeEntity3.IsAscii(value, false))
            {
                try
                {
                    subject.Encoding = this.mailItem != null && this.mailItem.GetEncoding() != null
                        ? this.mailItem.GetEncoding()
                        : MimeParser.DefaultEncoding();
                }
                catch
                {
                    // If looking up either encoding throws, UTF-8 is used instead.
                    subject.Encoding = new UTF8Encoding();
                }
            }

            subject.Text = value;
        }
    }

    internal string MessageId
    {
        get
        {
            return this.headers[AttributeKeys.GetKey(SearchScope.MessageId)];
        }
        set
        {
            // Same single-line rule as Subject. A null value is passed through to the indexer.
            if (value != null && DateTimeFormatter.ContainsLineBreak(value))
                throw new ArgumentException();

            this.headers[AttributeKeys.GetKey(SearchScope.MessageId)] = value;
        }
    }

    internal string InReplyTo
    {
        get
        {
            return this.headers[AttributeKeys.GetKey(SearchScope.InReplyTo)];
        }
        set
        {
            if (value != null && DateTimeFormatter.ContainsLineBreak(value))
                throw new ArgumentException();

            this.headers[AttributeKeys.GetKey(SearchScope.InReplyTo)] = value;
        }
    }

    internal DateTime Date
    {
        get
        {
            // A missing entry reads as DateTime.MinValue, which GetHeaders treats as unset.
            var date = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Date)) as DateTimeText;
            if (date != null)
                return date.Timestamp;

            return DateTime.MinValue;
        }
        set
        {
            var date = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Date)) as DateTimeText;
            if (date == null)
            {
                // Creates the date entry on first set. Later sets update the same DateTimeText.
                date = new DateTimeText();
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Date), date);
            }

            date.Timestamp = value;
        }
    }

    internal Encoding SubjectEncoding
    {
        get
        {
            var subject = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Subject)) as EncodedText;
            if (subject == null)
                return null;

            return subject.Encoding;
        }
        set
        {
            // Creates an empty subject entry if needed, so the encoding can be set before the
            // text. GetHeaders still drops Subject while its text is null or empty.
            var subject = this.headers.GetValue(AttributeKeys.GetKey(SearchScope.Subject)) as EncodedText;
            if (subject == null)
            {
                subject = new EncodedText();
                this.headers.SetValue(AttributeKeys.GetKey(SearchScope.Subject), subject);
            }

            subject.Encoding = value;
        }
    }

    internal OutlookHeaderCollection Headers
    {
        get
        {
            // Recreates the collection if it is null, which can happen after the constructor is
            // given null. The other properties use the field directly.
            if (this.headers == null)
                this.headers = new OutlookHeaderCollection();

            return this.headers;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            this.headers = value;
        }
    }

    internal OutlookHeaderCollection ExtraHeaders
    {
        get
        {
            if (this.extraHeaders == null)
                this.extraHeaders = new OutlookHeaderCollection();

            return this.extraHeaders;
        }
    }

    internal virtual MimeEntity3 Body
    {
        get
        {
            return this.body;
        }
        set
        {
            // The body can be replaced but never cleared back to null through this property.
            if (value == null)
                throw new ArgumentNullException("value");

            this.body = value;
        }
    }

    internal void CopyFrom(EmailMessage message)
    {
        // Replaces this message's headers with a new collection built from the other message.
        // Body, mailItem and extra headers are not copied. Calling BuildHeaders may store empty
        // recipient lists in the other message's own headers through its lazy getters.
        this.headers = message.BuildHeaders();
    }

    internal void OnSendCompleted(IAsyncResult result)
    {
        // The synchronous case is finished inside BeginWriteTo, so handling it here too would
        // close the stream and complete the operation twice.
        if (result.CompletedSynchronously)
            return;

        var state = (AsyncSendState)result.AsyncState;
        Exception error = null;
        try
        {
            // Closing the content stream ends the write. Any failure is captured and later
            // rethrown by EndWriteTo.
            state.Target.EndGetContentStream(result).Close();
        }
        catch (Exception e)
        {
            error = e;
        }

        state.Operation.CompleteWithResult(error);
    }

    internal virtual IAsyncResult BeginWriteTo(BodyStream stream, bool allowUnicode, AsyncCallback callback, object state)
    {
        // Headers are written synchronously before any asynchronous work starts.
        OutlookHeaderCollection messageHeaders = this.GetHeaders(allowUnicode);
        stream.WriteHeaders(messageHeaders);

        // With a body, the whole operation belongs to the body, and EndWriteTo forwards to it as
        // well.
        if (this.Body != null)
            return this.Body.BeginWriteTo(stream, callback, state);

        var operation = new AsyncOperationResult(this, state, callback);
        // When the content stream is obtained synchronously the callback returns early, so the
        // stream is closed and the operation completed here instead.
        IAsyncResult inner = stream.BeginGetContentStream(new AsyncCallback(this.OnSendCompleted), new AsyncSendState(stream, operation));
        if (inner.CompletedSynchronously)
        {
            stream.EndGetContentStream(inner).Close();
            operation.CompleteWithResult(null);
        }

        return operation;
    }

    internal virtual void EndWriteTo(IAsyncResult asyncResult)
    {
        if (asyncResult == null)
            throw new ArgumentNullException("asyncResult");

        // This check must give the same answer as in BeginWriteTo, so the body must not change
        // between the two calls.
        if (this.Body != null)
        {
            this.Body.EndWriteTo(asyncResult);
            return;
        }

        var operation = asyncResult as AsyncOperationResult;
        // Accepts only a result created by this instance's BeginWriteTo.
        if (operation == null || !object.ReferenceEquals(operation.GetOwner(), this))
            throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.");

        // The completed-inline flag is used as an "already ended" marker. It is set after the
        // first wait, so a second call throws.
        if (operation.GetCompletedInline())
            throw new InvalidOperationException(string.Format("{0} can only be called once for each asynchronous operation.", "EndSend"));

        operation.WaitForCompletion();
        operation.SetCompletedInline(true);

        // Rethrows the exception captured by OnSendCompleted. A null result means success.
        if (operation.GetResult() is Exception)
            throw (Exception)operation.GetResult();
    }

    internal virtual void WriteTo(BodyStream stream, bool allowUnicode)
    {
        OutlookHeaderCollection messageHeaders = this.GetHeaders(allowUnicode);
        stream.WriteHeaders(messageHeaders);

        if (this.Body != null)
        {
            // The match is a case-insensitive prefix test: "text/plain" gives true, while
            // "Multipart/Mixed" gives false. A single-part body's headers have already been merged
            // into the message headers by GetHeaders.
            bool isSinglePart = !this.Body.GetContentType().MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture);
            this.Body.WriteTo(stream, isSinglePart);
            return;
        }

        // With no body, an empty content stream is still opened and closed so the message is
        // complete.
        stream.GetContentStream().Close();
    }

    internal OutlookHeaderCollection BuildHeaders()
    {
        var result = new OutlookHeaderCollection();
        // Works on a copy, so the removals below never touch the stored headers.
        if (this.headers != null && this.headers.Count > 0)
            result.Add(this.headers);

        result[AttributeKeys.GetKey(SearchScope.MimeVersion)] = "1.0";

        // Reading Cc, ExtraRecipients, Bcc and To may store empty lists in this.headers. That
        // happens after the copy, and the copy's entries are removed anyway.
        if (this.Cc.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.Cc));

        if (this.ExtraRecipients.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.ExtraRecipients));

        if (this.Bcc.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.Bcc));

        if (this.To.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.To));

        // Priority reads a missing value as Normal, so these entries are removed only when one of
        // them explicitly holds NotSet.
        if (this.Priority == BodyPart2.NotSet)
        {
            result.Remove(AttributeKeys.GetKey(SearchScope.Priority));
            result.Remove(AttributeKeys.GetKey(SearchScope.XPriority));
            result.Remove(AttributeKeys.GetKey(SearchScope.Importance));
        }

        if (string.IsNullOrEmpty(this.Subject))
            result.Remove(AttributeKeys.GetKey(SearchScope.Subject));

        return result;
    }

    internal void PrepareHeaders(bool allowUnicode)
    {
        // From must be set, since its encoded form is read directly.
        this.ExtraHeaders[AttributeKeys.GetKey(SearchScope.XSender)] = this.From.ToEncodedString();
        // Old receiver entries are cleared first so repeated calls do not pile up duplicates.
        this.ExtraHeaders.Remove(AttributeKeys.GetKey(SearchScope.XReceiver));

        // Adds one receiver entry per address, in the order Cc, ExtraRecipients, Bcc. For example,
        // Cc a and Bcc b give two entries. To is not included.
        foreach (RenvoNex.MailAddress address in this.Cc)
            this.ExtraHeaders.Add(AttributeKeys.GetKey(SearchScope.XReceiver), address.ToEncodedString());

        foreach (RenvoNex.MailAddress address in this.ExtraRecipients)
            this.ExtraHeaders.Add(AttributeKeys.GetKey(SearchScope.XReceiver), address.ToEncodedString());

        foreach (RenvoNex.MailAddress address in this.Bcc)
            this.ExtraHeaders.Add(AttributeKeys.GetKey(SearchScope.XReceiver), address.ToEncodedString());
    }

    internal OutlookHeaderCollection GetHeaders(bool allowUnicode)
    {
        // The default date is written back to the message itself, so the same timestamp stays in
        // later calls.
        if (this.Date == DateTime.MinValue)
            this.Date = DateTime.Now;

        // Works on a copy, so removals and body merging leave the stored headers unchanged.
        var result = new OutlookHeaderCollection(this.Headers);

        if (this.body != null)
        {
            // Content headers always come from the body. For a multipart body they are left out
            // here, and the body is expected to write its own.
            result.Remove(AttributeKeys.GetKey(SearchScope.ContentType));
            result.Remove(AttributeKeys.GetKey(SearchScope.ContentTransferEncoding));

            if (!this.Body.GetContentType().MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture))
            {
                // Keys the body defines are removed first so that the body's values replace the
                // message's values rather than being added beside them.
                foreach (string key in this.Body.GetHeaders().OutllookKey)
                    result.Remove(key);

                result.Add(this.Body.GetHeaders());
            }
        }

        result[AttributeKeys.GetKey(SearchScope.MimeVersion)] = "1.0";

        if (this.Cc.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.Cc));

        if (this.ExtraRecipients.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.ExtraRecipients));

        if (this.Bcc.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.Bcc));

        if (this.To.Count < 1)
            result.Remove(AttributeKeys.GetKey(SearchScope.To));

        if (this.Sensitivity == AnnotationCollection.None)
            result.Remove(AttributeKeys.GetKey(SearchScope.Sensitivity));

        if (this.Date == DateTime.MinValue)
            this.Date = DateTime.Now;

        if (string.IsNullOrEmpty(this.Subject))
            result.Remove(AttributeKeys.GetKey(SearchScope.Subject));

        if (string.IsNullOrEmpty(this.MessageId))
            result.Remove(AttributeKeys.GetKey(SearchScope.MessageId));

        if (string.IsNullOrEmpty(this.InReplyTo))
            result.Remove(AttributeKeys.GetKey(SearchScope.InReplyTo));

        // From is dropped when it is missing, of another type, or has neither an address nor a
        // display name.
        if (this.From == null || (string.IsNullOrEmpty(this.From.Address) && string.IsNullOrEmpty(this.From.DisplayName)))
            result.Remove(AttributeKeys.GetKey(SearchScope.From));

        // ReplyTo and Sender read as null when missing or of another type, so either case removes
        // the entry.
        if (this.ReplyTo == null)
            result.Remove(AttributeKeys.GetKey(SearchScope.ReplyTo));

        if (this.Sender == null)
            result.Remove(AttributeKeys.GetKey(SearchScope.Sender));

        return result;
    }

    /// <summary>
    /// Carries the stream and the pending operation to OnSendCompleted through the async result's
    /// AsyncState.
    /// </summary>
    internal class AsyncSendState
    {
        internal AsyncOperationResult Operation;
        internal BodyStream Target;

        internal AsyncSendState(BodyStream target, AsyncOperationResult operation)
        {
            this.Target = target;
            this.Operation = operation;
        }
    }
}
