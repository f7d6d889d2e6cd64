/*
 * Keeps a mail message's headers and optional body, and builds the header set that is written out.
 * Typed getter/setter pairs read and write entries in one shared OutlookHeaderCollection, with
 * each key taken from HeaderNames.GetName; the address-list getters create and store an empty list
 * on first read. BuildHeaders stamps a missing Date, merges a single-part body's headers, sets
 * MIME-Version to 1.0 and drops empty entries. WriteTo writes synchronously. BeginSend and EndSend
 * form an async pair that hands off to the body when there is one and otherwise only closes an
 * empty content stream, with AsyncSendState carrying the writer and result to HandleStreamClosed.
 */
using System;
using System.Globalization;
using System.Text;

internal class MailMessageHeaders
{
	/// <summary>
	/// Source of the default subject encoding. It stays null when the instance is built from a
	/// header collection, and Subject then falls back to MimeReader.GetEncoding().
	/// </summary>
	private readonly IMailItem mailItem;

	/// <summary>
	/// Set only through Body(MailPart), which rejects null, so once a body is set it cannot be
	/// cleared again.
	/// </summary>
	private MailPart body;

	/// <summary>
	/// Kept apart from headers and created lazily by ExtraHeaders(); BuildHeaders never copies it
	/// into the outgoing set.
	/// </summary>
	private RenvoNex.Outlook.OutlookHeaderCollection extraHeaders;

	/// <summary>
	/// The initializer runs for every constructor. Only the constructor that takes a collection
	/// replaces it, and it can replace it with null, which Headers() later turns back into an empty
	/// collection.
	/// </summary>
	private RenvoNex.Outlook.OutlookHeaderCollection headers = new RenvoNex.Outlook.OutlookHeaderCollection();

	/// <summary>
	/// Adopts the caller's collection as is, with no copy, so later changes on either side are
	/// shared; mailItem stays null.
	/// </summary>
	internal MailMessageHeaders(RenvoNex.Outlook.OutlookHeaderCollection headers)
	{
		this.headers = headers;
	}

	internal MailMessageHeaders(IMailItem mailItem)
	{
		this.mailItem = mailItem;
	}

	/// <summary>
	/// EncodingSettings.Instance serves as the mail item here, so Subject asks it for an encoding
	/// first.
	/// </summary>
	internal MailMessageHeaders()
	{
		this.mailItem = EncodingSettings.Instance;
	}

	/// <summary>
	/// Both strings are checked for null and then for empty; null throws ArgumentNullException and
	/// "" throws ArgumentException, before any header is touched.
	/// </summary>
	internal MailMessageHeaders(string from, string to) : this()
	{
		if (from == null)
		{
			throw new ArgumentNullException("from");
		}
		if (from == string.Empty)
		{
			throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "from"), "from");
		}
		if (to == null)
		{
			throw new ArgumentNullException("to");
		}
		if (to == string.Empty)
		{
			throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "to"), "to");
		}
		this.From(new RenvoNex.MailAddress(from));
		// A new list is built and stored with To(...), which replaces any To entry that already
		// exists.
		RenvoNex.MailAddressCollection mailAddressCollection = new RenvoNex.MailAddressCollection();
		mailAddressCollection.Add(to);
		this.To(mailAddressCollection);
	}

	internal MailMessageHeaders(RenvoNex.MailAddress from, RenvoNex.MailAddress to) : this()
	{
		this.From(from);
		// To() creates and registers an empty list when none exists, so this Add lands in the
		// stored header.
		this.To().Add(to);
	}

	/// <summary>
	/// Looks in Priority, then X-Priority, then Importance, and takes the first header present
	/// whose value is not null. A missing value or an empty string gives Normal.
	/// </summary>
	public RenvoNex.Implementation.Messages.MailPriority Priority()
	{
		object obj = null;
		if (this.headers.HasHeader(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Priority)))
		{
			obj = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Priority));
		}
		if (obj == null && this.headers.HasHeader(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XPriority)))
		{
			obj = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XPriority));
		}
		if (obj == null && this.headers.HasHeader(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Importance)))
		{
			obj = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Importance));
		}
		if (obj == null || (obj is string && (string)obj == string.Empty))
		{
			return RenvoNex.Implementation.Messages.MailPriority.Normal;
		}
		// Any other value is unboxed as MailPriority, so the headers must hold that enum, which
		// the setter stores; a non-empty value of another type makes the cast throw.
		return (RenvoNex.Implementation.Messages.MailPriority)obj;
	}

	public void Priority(RenvoNex.Implementation.Messages.MailPriority value)
	{
		// The same enum value is written to all three priority headers, so the getter gives the
		// same result whichever header it finds first.
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Priority), value);
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XPriority), value);
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Importance), value);
	}

	public RenvoNex.Implementation.Messages.MailSensitivity Sensitivity()
	{
		object obj = null;
		if (this.headers.HasHeader(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sensitivity)))
		{
			obj = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sensitivity));
		}
		// Only a value stored as MailSensitivity counts; a missing header or a value of any other
		// type gives None.
		if (obj is RenvoNex.Implementation.Messages.MailSensitivity)
		{
			return (RenvoNex.Implementation.Messages.MailSensitivity)obj;
		}
		return RenvoNex.Implementation.Messages.MailSensitivity.None;
	}

	public void Sensitivity(RenvoNex.Implementation.Messages.MailSensitivity value)
	{
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sensitivity), value);
	}

	internal RenvoNex.MailAddress From()
	{
		return this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.From)) as RenvoNex.MailAddress;
	}

	internal void From(RenvoNex.MailAddress value)
	{
		// From is required, so null throws here rather than removing the header, unlike
		// DispositionNotificationTo and ReturnReceiptTo.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.From), value);
	}

	internal RenvoNex.MailAddress DispositionNotificationTo()
	{
		return this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.DispositionNotificationTo)) as RenvoNex.MailAddress;
	}

	internal void DispositionNotificationTo(RenvoNex.MailAddress value)
	{
		// Passing null removes the header, so a later read returns null and BuildHeaders leaves it
		// out.
		if (value == null)
		{
			this.headers.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.DispositionNotificationTo));
			return;
		}
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.DispositionNotificationTo), value);
	}

	internal RenvoNex.MailAddress ReturnReceiptTo()
	{
		return this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReturnReceiptTo)) as RenvoNex.MailAddress;
	}

	internal void ReturnReceiptTo(RenvoNex.MailAddress value)
	{
		// Same rule as DispositionNotificationTo: null clears the header instead of storing null.
		if (value == null)
		{
			this.headers.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReturnReceiptTo));
			return;
		}
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReturnReceiptTo), value);
	}

	internal RenvoNex.MailAddress Sender()
	{
		return this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sender)) as RenvoNex.MailAddress;
	}

	internal void Sender(RenvoNex.MailAddress value)
	{
		this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sender), value);
	}

	/// <summary>
	/// Reading has a side effect: when no list is stored, an empty one is created and saved.
	/// BuildHeaders and BuildEnvelopeHeaders then remove the entry because its Count is 0. To, Bcc
	/// and Cc follow the same pattern.
	/// </summary>
	internal RenvoNex.MailAddressCollection ReplyTo()
	{
		RenvoNex.MailAddressCollection mailAddressCollection = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReplyTo)) as RenvoNex.MailAddressCollection;
		if (mailAddressCollection == null)
		{
			mailAddressCollection = new RenvoNex.MailAddressCollection();
			this.ReplyTo(mailAddressCollection);
		}
		return mailAddressCollection;
	}

	internal void ReplyTo(RenvoNex.MailAddressCollection value)
	{
		// Null is ignored without an error, so an existing list can be replaced but never removed
		// through this setter.
		if (value != null)
		{
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReplyTo), value);
		}
	}

	internal RenvoNex.MailAddressCollection To()
	{
		RenvoNex.MailAddressCollection mailAddressCollection = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.To)) as RenvoNex.MailAddressCollection;
		if (mailAddressCollection == null)
		{
			mailAddressCollection = new RenvoNex.MailAddressCollection();
			this.To(mailAddressCollection);
		}
		return mailAddressCollection;
	}

	internal void To(RenvoNex.MailAddressCollection value)
	{
		if (value != null)
		{
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.To), value);
		}
	}

	internal RenvoNex.MailAddressCollection Bcc()
	{
		RenvoNex.MailAddressCollection mailAddressCollection = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Bcc)) as RenvoNex.MailAddressCollection;
		if (mailAddressCollection == null)
		{
			mailAddressCollection = new RenvoNex.MailAddressCollection();
			this.Bcc(mailAddressCollection);
		}
		return mailAddressCollection;
	}

	internal void Bcc(RenvoNex.MailAddressCollection value)
	{
		if (value != null)
		{
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Bcc), value);
		}
	}

	internal RenvoNex.MailAddressCollection Cc()
	{
		RenvoNex.MailAddressCollection mailAddressCollection = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Cc)) as RenvoNex.MailAddressCollection;
		if (mailAddressCollection == null)
		{
			mailAddressCollection = new RenvoNex.MailAddressCollection();
			this.Cc(mailAddressCollection);
		}
		return mailAddressCollection;
	}

	internal void Cc(RenvoNex.MailAddressCollection value)
	{
		if (value != null)
		{
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Cc), value);
		}
	}

	internal string Subject()
	{
		// The subject is stored as an EncodedText. If the stored value is missing or of another
		// type, this returns null.
		EncodedText encodedText = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject)) as EncodedText;
		if (encodedText == null)
		{
			return null;
		}
		return encodedText.Text;
	}

	/// <summary>
	/// Null removes the subject. Text with CR or LF is rejected before anything is stored, so a
	/// rejected call leaves the old subject unchanged.
	/// </summary>
	internal void Subject(string value)
	{
		if (value == null)
		{
			this.headers.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject));
			return;
		}
		if (AddressParser.HasCROrLF(value))
		{
			throw new ArgumentException("The string is not in the form required for a subject.");
		}
		// An existing EncodedText is reused, so an encoding set earlier through SubjectEncoding
		// survives. For example, SubjectEncoding(Encoding.UTF8) followed by Subject("x") keeps
		// UTF-8.
		EncodedText encodedText = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject)) as EncodedText;
		if (encodedText == null)
		{
			encodedText = new EncodedText();
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject), encodedText);
		}
		// An encoding is picked only when none is set yet and the text fails
		// IsValidEncodedWordText. The mail item's encoding comes first, then
		// MimeReader.GetEncoding(), and if either call throws, a new UTF8Encoding is used.
		if (encodedText.Encoding == null && !MailPart.IsValidEncodedWordText(value, false))
		{
			try
			{
				encodedText.SetEncoding((this.mailItem != null && this.mailItem.GetEncoding() != null) ? this.mailItem.GetEncoding() : MimeReader.GetEncoding());
			}
			catch
			{
				encodedText.SetEncoding(new UTF8Encoding());
			}
		}
		encodedText.SetText(value);
	}

	internal string MessageId()
	{
		return this.headers[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.MessageID)];
	}

	internal void MessageId(string value)
	{
		// Null passes through to the indexer unchecked; non-null text containing CR or LF throws a
		// plain ArgumentException.
		if (value != null && AddressParser.HasCROrLF(value))
		{
			throw new ArgumentException();
		}
		this.headers[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.MessageID)] = value;
	}

	internal string XMailer()
	{
		return this.headers[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XMailer)];
	}

	internal void XMailer(string value)
	{
		// Same rule as MessageId: null is passed to the indexer, and CR or LF is rejected.
		if (value != null && AddressParser.HasCROrLF(value))
		{
			throw new ArgumentException();
		}
		this.headers[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XMailer)] = value;
	}

	internal DateTime Date()
	{
		// DateTime.MinValue marks a missing or non-DateHeader value; BuildHeaders checks for this
		// value to decide whether to stamp the current time.
		DateHeader dateHeader = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Date)) as DateHeader;
		if (dateHeader == null)
		{
			return DateTime.MinValue;
		}
		return dateHeader.GetDate();
	}

	internal void Date(DateTime value)
	{
		// An existing DateHeader is updated in place. Otherwise a new one is stored first and then
		// given the date.
		DateHeader dateHeader = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Date)) as DateHeader;
		if (dateHeader == null)
		{
			dateHeader = new DateHeader();
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Date), dateHeader);
		}
		dateHeader.SetDate(value);
	}

	internal Encoding SubjectEncoding()
	{
		EncodedText encodedText = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject)) as EncodedText;
		if (encodedText == null)
		{
			return null;
		}
		return encodedText.Encoding;
	}

	internal void SubjectEncoding(Encoding value)
	{
		// Creates an empty EncodedText when none exists, so the encoding can be set before any
		// subject text.
		EncodedText encodedText = this.headers.GetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject)) as EncodedText;
		if (encodedText == null)
		{
			encodedText = new EncodedText();
			this.headers.SetHeaderValue(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject), encodedText);
		}
		encodedText.SetEncoding(value);
	}

	internal RenvoNex.Outlook.OutlookHeaderCollection Headers()
	{
		// Repairs a null field left by the collection-taking constructor by storing a new empty
		// collection.
		return this.headers ?? (this.headers = new RenvoNex.Outlook.OutlookHeaderCollection());
	}

	internal void Headers(RenvoNex.Outlook.OutlookHeaderCollection value)
	{
		// Unlike that constructor, this setter rejects null, so it can never leave the field null.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		this.headers = value;
	}

	internal RenvoNex.Outlook.OutlookHeaderCollection ExtraHeaders()
	{
		return this.extraHeaders ?? (this.extraHeaders = new RenvoNex.Outlook.OutlookHeaderCollection());
	}

	internal virtual MailPart Body()
	{
		return this.body;
	}

	internal virtual void Body(MailPart value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		this.body = value;
	}

	/// <summary>
	/// Takes the collection returned by BuildEnvelopeHeaders, not source's own collection object. A
	/// null source throws when that method is called.
	/// </summary>
	internal void CopyHeadersFrom(MailMessageHeaders source)
	{
		this.headers = source.BuildEnvelopeHeaders();
	}

	/// <summary>
	/// A synchronous finish is handled inside BeginSend, so this callback returns at once in that
	/// case to avoid closing the stream and completing the result twice.
	/// </summary>
	internal void HandleStreamClosed(IAsyncResult result)
	{
		if (result.CompletedSynchronously)
		{
			return;
		}
		MailMessageHeaders.AsyncSendState state = (MailMessageHeaders.AsyncSendState)result.AsyncState;
		Exception ex = null;
		try
		{
			// The content stream is closed and any failure is captured. The result is then
			// completed with the exception, or with null on success, so EndSend can rethrow it.
			state.Stream.EndGetContentStream(result).Close();
		}
		catch (Exception ex2)
		{
			ex = ex2;
		}
		state.Completion.InvokeCallback(ex);
	}

	internal virtual IAsyncResult BeginSend(AsyncOperationBase writer, bool sendEnvelope, AsyncCallback callback, object state)
	{
		// Headers are written before the body or the empty content, because both go through the
		// same writer after them.
		RenvoNex.Outlook.OutlookHeaderCollection outlookHeaderCollection = this.BuildHeaders(sendEnvelope);
		writer.WriteHeaders(outlookHeaderCollection);
		if (this.Body() != null)
		{
			// With a body, the whole operation is the body's own async result, so EndSend must
			// also find a body to hand the result back to it.
			return this.Body().BeginSend(writer, callback, state);
		}
		// The result is tied to this instance so that EndSend can check, through GetAsyncObject,
		// that the result came from this object.
		AsyncResultBase asyncResult = new AsyncResultBase(this, state, callback);
		IAsyncResult streamResult = writer.BeginGetContentStream(new AsyncCallback(this.HandleStreamClosed), new MailMessageHeaders.AsyncSendState(writer, asyncResult));
		// When the stream is ready at once, the callback returns early, so closing it and
		// completing the result happen here instead.
		if (streamResult.CompletedSynchronously)
		{
			Exception ex = null;
			try
			{
				writer.EndGetContentStream(streamResult).Close();
			}
			catch (Exception ex2)
			{
				ex = ex2;
			}
			asyncResult.InvokeCallback(ex);
		}
		return asyncResult;
	}

	internal virtual void EndSend(IAsyncResult asyncResult)
	{
		if (asyncResult == null)
		{
			throw new ArgumentNullException("asyncResult");
		}
		// Mirrors BeginSend: when a body is present, the result is passed to the body unchecked.
		if (this.Body() != null)
		{
			this.Body().EndSend(asyncResult);
			return;
		}
		AsyncResultBase result = asyncResult as AsyncResultBase;
		if (result == null)
		{
			throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.");
		}
		if (result.GetAsyncObject() != this)
		{
			throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.");
		}
		// Each result may be ended only once; a second call throws InvalidOperationException.
		if (result.IsEndCalled())
		{
			throw new InvalidOperationException(string.Format("{0} can only be called once for each asynchronous operation.", "EndSend"));
		}
		// Blocks until HandleStreamClosed or BeginSend completes the result, then rethrows any
		// exception stored with it.
		result.WaitForCompletion();
		result.SetEndCalled(true);
		Exception ex = result.GetResult() as Exception;
		if (ex != null)
		{
			throw ex;
		}
	}

	internal virtual void WriteTo(AsyncOperationBase writer, bool sendEnvelope)
	{
		RenvoNex.Outlook.OutlookHeaderCollection outlookHeaderCollection = this.BuildHeaders(sendEnvelope);
		writer.WriteHeaders(outlookHeaderCollection);
		if (this.Body() != null)
		{
			// The flag is true only for a non-multipart body, which is exactly the case where
			// BuildHeaders has already merged the body's headers into the top level.
			bool flag = !this.Body().ContentType.MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture);
			this.Body().Send(writer, flag);
			return;
		}
		// With no body, the content stream is opened and closed right away, so the message ends
		// with headers only.
		writer.GetContentStream().Close();
	}

	/// <summary>
	/// A lighter form of BuildHeaders. It copies the stored headers, forces MIME-Version to 1.0 and
	/// drops empty address lists and an empty subject. It does not stamp a Date, merge body
	/// headers, or filter Sensitivity, Message-ID, X-Mailer or From.
	/// </summary>
	internal RenvoNex.Outlook.OutlookHeaderCollection BuildEnvelopeHeaders()
	{
		RenvoNex.Outlook.OutlookHeaderCollection outlookHeaderCollection = new RenvoNex.Outlook.OutlookHeaderCollection();
		if (this.headers != null && this.headers.Count > 0)
		{
			outlookHeaderCollection.Add(this.headers);
		}
		outlookHeaderCollection[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.MimeVersion)] = "1.0";
		// These getters may store new empty lists in this.headers after the copy was made. The
		// copy does not receive them, and any empty list already copied is removed here.
		if (this.To().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.To));
		}
		if (this.Cc().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Cc));
		}
		if (this.Bcc().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Bcc));
		}
		if (this.ReplyTo().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReplyTo));
		}
		// When Priority() yields the value -1, all three priority headers are removed together.
		if (this.Priority() == (RenvoNex.Implementation.Messages.MailPriority)(-1))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XPriority));
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Priority));
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Importance));
		}
		if (string.IsNullOrEmpty(this.Subject()))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject));
		}
		return outlookHeaderCollection;
	}

	/// <summary>
	/// From must be set, because its SmtpAddress is read without a null check.
	/// </summary>
	internal void UpdateReceiverHeaders(bool sendEnvelope)
	{
		this.ExtraHeaders()[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XSender)] = this.From().SmtpAddress;
		// Existing X-Receiver entries are cleared first, so repeated calls do not pile up. Each
		// To, then Cc, then Bcc address is then added as its own entry; an address that appears in
		// two lists is added twice.
		this.ExtraHeaders().Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XReceiver));
		foreach (RenvoNex.MailAddress mailAddress in this.To())
		{
			this.ExtraHeaders().Add(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XReceiver), mailAddress.SmtpAddress);
		}
		foreach (RenvoNex.MailAddress mailAddress2 in this.Cc())
		{
			this.ExtraHeaders().Add(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XReceiver), mailAddress2.SmtpAddress);
		}
		foreach (RenvoNex.MailAddress mailAddress3 in this.Bcc())
		{
			this.ExtraHeaders().Add(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XReceiver), mailAddress3.SmtpAddress);
		}
	}

	internal RenvoNex.Outlook.OutlookHeaderCollection BuildHeaders(bool sendEnvelope)
	{
		// The date is stamped on this.headers before the copy, so the outgoing set always carries
		// a Date, and the stamp stays for later calls.
		if (this.Date() == DateTime.MinValue)
		{
			this.Date(DateTime.Now);
		}
		RenvoNex.Outlook.OutlookHeaderCollection outlookHeaderCollection = new RenvoNex.Outlook.OutlookHeaderCollection();
		outlookHeaderCollection.Add(this.Headers());
		if (this.body != null)
		{
			// With a body, the message-level Content-Type and Content-Transfer-Encoding are
			// dropped. For a multipart body nothing replaces them at this level.
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ContentType));
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ContentTransferEncoding));
			if (!this.Body().ContentType.MediaType.StartsWith("multipart", true, CultureInfo.InvariantCulture))
			{
				// For a single-part body, every header name the body holds is removed first and
				// then the body's headers are added, so the body's values win.
				foreach (string name in this.Body().HeaderCollection.OutllookKey)
				{
					outlookHeaderCollection.Remove(name);
				}
				outlookHeaderCollection.Add(this.Body().HeaderCollection);
			}
		}
		outlookHeaderCollection[HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.MimeVersion)] = "1.0";
		if (this.To().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.To));
		}
		if (this.Cc().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Cc));
		}
		if (this.Bcc().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Bcc));
		}
		if (this.ReplyTo().Count < 1)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReplyTo));
		}
		if (this.Sensitivity() == RenvoNex.Implementation.Messages.MailSensitivity.None)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Sensitivity));
		}
		if (this.Date() == DateTime.MinValue)
		{
			this.Date(DateTime.Now);
		}
		if (string.IsNullOrEmpty(this.Subject()))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.Subject));
		}
		// Message-ID and X-Mailer are removed when null or empty, because their setters accept
		// null.
		if (string.IsNullOrEmpty(this.MessageId()))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.MessageID));
		}
		if (string.IsNullOrEmpty(this.XMailer()))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.XMailer));
		}
		// From is dropped when it is missing or when both its address and display name are empty.
		if (this.From() == null || (string.IsNullOrEmpty(this.From().Address) && string.IsNullOrEmpty(this.From().DisplayName)))
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.From));
		}
		if (this.DispositionNotificationTo() == null)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.DispositionNotificationTo));
		}
		if (this.ReturnReceiptTo() == null)
		{
			outlookHeaderCollection.Remove(HeaderNames.GetName(RenvoNex.Implementation.Messages.MailHeaderID.ReturnReceiptTo));
		}
		return outlookHeaderCollection;
	}

	/// <summary>
	/// Carries the writer and the pending result through AsyncState, so HandleStreamClosed can
	/// close the stream and complete the result.
	/// </summary>
	internal class AsyncSendState
	{
		internal AsyncResultBase Completion;

		internal AsyncOperationBase Stream;

		internal AsyncSendState(AsyncOperationBase stream, AsyncResultBase completion)
		{
			this.Stream = stream;
			this.Completion = completion;
		}
	}
}
