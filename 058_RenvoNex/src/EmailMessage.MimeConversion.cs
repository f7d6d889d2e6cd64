using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Outlook;

/// <summary>
/// Represents a mail message.
/// </summary>
internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
	#region IEnumerable<EmailMessage> Members

	IEnumerator<EmailMessage> IEnumerable<EmailMessage>.GetEnumerator()
	{
		return new SelfEnumerator(this);
	}
	#endregion

	/// <summary>
	/// Converts the given item to a <see cref="EmailMessage"/> object.
	/// </summary>
	/// <param name="item">An item which contains <see cref="EmailMessage"/> content.</param>
	/// <returns>An equivalent <see cref="EmailMessage"/> object.</returns>
	internal static EmailMessage FromItem(ExchangeMessage item)
	{
		if (item == null)
		{
			throw new ArgumentNullException("item");
		}

		if (item.GetItemId() == null)
		{
			throw new ArgumentException("The given item does not contain mime content");
		}

		// The item id value holds the Base64 MIME text; invalid Base64 throws FormatException
		// here.
		byte[] bytes = Convert.FromBase64String(item.GetItemId().Value);
		using (MemoryStream stream = new MemoryStream(bytes))
		{
			EmailMessage newMessage = FromStream(stream);
			if (item.InternetMessageHeaders != null && item.InternetMessageHeaders.Length > 0)
			{
				foreach (HeaderValue internetHeader in item.InternetMessageHeaders)
				{
					if (internetHeader != null && !string.IsNullOrEmpty(internetHeader.HeaderName))
					{
						// Headers already present in the MIME content win; the server's header
						// list only fills in missing names.
						if (!newMessage.GetHeaders().Contains(internetHeader.HeaderName))
						{
							newMessage.GetHeaders()[internetHeader.HeaderName] = internetHeader.Value;
						}
					}
				}
			}
			return newMessage;
		}
	}

	/// <summary>
	/// Copies the given headers into the envelope of this message.
	/// </summary>
	/// <param name="headers">The headers to copy.</param>
	internal void AssignEnvelope(MailMessageHeaders headers)
	{
		Envelope.CopyHeadersFrom(headers);
	}

	/// <summary>
	/// Reads the message from the given MIME stream.
	/// </summary>
	/// <param name="stream">The stream to read from.</param>
	internal void LoadFrom(Stream stream)
	{
		MimeReader reader = new MimeReader(stream);
		TaldarenContent content = reader.ParseEntity();
		ReadHeaders(content);
	}

	/// <summary>
	/// Gets the envelope headers as MIME text.
	/// </summary>
	/// <returns>The header text.</returns>
	internal string ToMimeText()
	{
		string text;
		using (StreamBuffer buffer = new StreamBuffer())
		{
			LineWrappingWriter writer = new LineWrappingWriter(buffer);
			writer.WriteHeaderBlock(Envelope.BuildEnvelopeHeaders());
			writer.FinishWriting();
			writer.CancelAsync();
			text = buffer.ToString();
		}
		return text;
	}

	internal void Initialize()
	{
	}

	internal void SetSubject(string value)
	{
		Envelope.MessageId(value);
	}

	/// <summary>
	/// Writes the message to the given stream.
	/// </summary>
	/// <param name="stream">The target stream.</param>
	internal void SaveTo(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		LineWrappingWriter writer = new LineWrappingWriter(stream);
		SaveEnvelope(writer, true);
		writer.OnFlushed(true);
	}

	internal void SaveEnvelope(AsyncOperationBase writer, bool flag)
	{
		BuildMessage();
		// A body content type without a charset gets the body encoding's name so readers decode
		// the text as it was written.
		if (Envelope.Body().ContentType() != null && Envelope.Body().ContentType().CharSet == null)
		{
			Envelope.Body().ContentType().CharSet = GetBodyEncoding().BodyName;
		}
		Envelope.WriteTo(writer, flag);
	}

	internal void SaveEnvelopeNow(AsyncOperationBase writer, bool flag)
	{
		BuildMessage();
		Envelope.WriteTo(writer, flag);
	}

	internal IAsyncResult BeginSave(AsyncOperationBase writer, bool flag, AsyncCallback callback, object state)
	{
		BuildMessage();
		return Envelope.BeginSend(writer, flag, callback, state);
	}

	internal void EndSave(IAsyncResult result)
	{
		Envelope.EndSend(result);
	}

	/// <summary>
	/// Builds the NOTIFY parameter for the delivery
	/// notification request of this message.
	/// </summary>
	/// <returns>
	/// The NOTIFY parameter, or an empty string when no notification is requested.
	/// </returns>
	internal string BuildNotifyParameter()
	{
		// None yields no NOTIFY parameter at all, while Never is written explicitly.
		if (this.deliveryNotification == DeliveryNotificationOptions.None)
		{
			return string.Empty;
		}
		// The leading space lets the result be appended directly to an SMTP RCPT command; flags
		// are joined with commas, e.g. OnSuccess|Delay gives " NOTIFY=SUCCESS,DELAY".
		StringBuilder builder = new StringBuilder(" NOTIFY=");
		bool flag = false;
		if (this.deliveryNotification == DeliveryNotificationOptions.Never)
		{
			builder.Append("NEVER");
			return builder.ToString();
		}
		if ((this.deliveryNotification & DeliveryNotificationOptions.OnSuccess) > 0)
		{
			builder.Append("SUCCESS");
			flag = true;
		}
		if ((this.deliveryNotification & DeliveryNotificationOptions.OnFailure) > 0)
		{
			if (flag)
			{
				builder.Append(",");
			}
			builder.Append("FAILURE");
			flag = true;
		}
		if ((this.deliveryNotification & DeliveryNotificationOptions.Delay) > 0)
		{
			if (flag)
			{
				builder.Append(",");
			}
			builder.Append("DELAY");
		}

		return builder.ToString();
	}

	internal void SetupTopLevelHeader(VCardComponent contentType, ref MimePart2 relatedPart, ref MimePart2 alternatePart)
	{
		// multipart/related and multipart/alternative get their own handling; any other media type
		// falls through to the generic multipart handling.
		string contentType2 = contentType.ContentType().MediaType;
		if (contentType2 == "multipart/related")
		{
			this.SelectBodyParts(contentType, ref relatedPart, ref alternatePart);
			return;
		}
		if (contentType2 == "multipart/alternative")
		{
			this.CollectAlternativeParts(contentType, ref relatedPart, ref alternatePart);
			return;
		}
		this.CollectMultipartParts(contentType, ref relatedPart, ref alternatePart);
	}

	/// <summary>
	/// Creates a server message from the internal data which has been populated.
	/// </summary>
	/// <returns>A new server message.</returns>
	internal Message2 BuildMessage(bool flag)
	{
		Message2 message = new Message2();
		message.SetItemId(new TextBody());
		MemoryStream memoryStream = new MemoryStream();
		WriteOnlyStream stream = new WriteOnlyStream(memoryStream);
		// The envelope is written without filling in a missing charset, unlike SaveEnvelope.
		this.SaveEnvelopeNow(stream, true);
		message.GetItemId().Value = Convert.ToBase64String(memoryStream.ToArray());
		OutlookMessage outlookMessage = OutlookMessage.FromMessageImpl(this);
		message.SetSubject(outlookMessage.GetMessageClass());

		// Sender addresses are copied only when flag is set; the server sender is filled only if
		// still empty.
		if (this.GetSender() != null && flag)
		{
			message.SetFrom(new MailboxContainer());
			message.GetFrom().Item = new MailboxAddress();
			message.GetFrom().Item.SetEmailAddress(this.GetSender().Address);
			if (message.GetSender() == null)
			{
				message.SetSender(new MailboxContainer());
				message.GetSender().Item = new MailboxAddress();
				message.GetSender().Item.SetEmailAddress(this.GetSender().Address);
			}
		}

		if (this.GetCc() != null && this.GetCc().Count > 0 && flag)
		{
			// Cc addresses are stored as To recipients with SMTP routing type.
			message.ToRecipients = new MailboxAddress[this.GetCc().Count];
			for (int i = 0; i < this.GetCc().Count; i++)
			{
				message.ToRecipients[i] = new MailboxAddress();
				message.ToRecipients[i].SetEmailAddress(this.GetCc()[i].Address);
				message.ToRecipients[i].SetRoutingType("SMTP");
			}
		}
		return message;
	}

	/// <summary>
	/// Gets the number of embedded resources and also the headers of the parts.
	/// </summary>
	/// <returns>Total count.</returns>
	internal int CountRecipients()
	{
		// The total is the embedded resource count plus the header count of every part; parts
		// without headers add nothing.
		int count = this.GetEmbeddedResources().Count;
		for (int i = 0; i < this.GetParts().Count; i++)
		{
			if (this.GetParts()[i].Headers() != null && this.GetParts()[i].Headers().Count > 0)
			{
				count += this.GetParts()[i].Headers().Count;
			}
		}
		return count;
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			// IsClosed makes repeated Dispose calls do nothing.
			if (!this.IsClosed)
			{
				this.IsClosed = true;
				if (this.Recipients != null)
				{
					this.Recipients.Dispose();
				}
				if (this.Attachments != null)
				{
					this.Attachments.Dispose();
				}
				if (this.alternateView != null)
				{
					this.alternateView.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Determines the codepage of the message by looking for the default
	/// language of the RTF body, and passes it to recipients and attachments.
	/// </summary>
	/// <param name="message">The message to update.</param>
	private static void ApplyCodePage(OutlookMessage message)
	{
		byte[] rtf = message.ReadRaw(ConstantHolder.RtfCompressed);
		if (rtf == null)
		{
			return;
		}

		int idx = RtfCompression.IndexOfBytes(rtf, "\\deflang");
		// An index of zero is treated as not found, so a keyword at the very start of the RTF data
		// is ignored.
		if (idx <= 0)
		{
			return;
		}

		// The value starts right after the 8 characters of "\deflang" and runs to the next
		// backslash; a value that does not parse leaves langId at 0, which keeps the existing code
		// page.
		int commaIndex = idx + 8;
		int commaEndIndex = RtfCompression.FindOffset(rtf, "\\", commaIndex);
		int langId;
		int.TryParse(RtfCompression.ReadAsciiString(rtf, commaIndex, commaEndIndex - commaIndex), out langId);

		if (langId != 0)
		{
			CultureInfo ci = new CultureInfo(langId);
			message.codePageCache = ci.TextInfo.ANSICodePage;
		}

		// Recipients and attachments take the message code page even when no language was found,
		// so they always agree with the message.
		foreach (Recipient recipient in message.GetRecipients())
		{
			recipient.codePageCache = message.CodePage;
		}

		foreach (OutlookAttachment attachment in message.GetAttachments())
		{
			attachment.codePageCache = message.CodePage;
		}
	}

	/// <summary>
	/// Converts links to local files into content id references.
	/// </summary>
	/// <param name="message">The message to convert links for.</param>
	private static void ConvertLinksToCid(ref EmailMessage message)
	{
		string src = null;
		string matchSrc = message.GetHtmlBody();
		MatchCollection bodyMatches = Regex.Matches(matchSrc, "(src=|href=)\".+?\"", RegexOptions.None);
		foreach (AttachmentItem bodyPart in message.Attachments2)
		{
			if (bodyPart.GetUri() != null)
			{
				if (bodyPart.GetUri().IsAbsoluteUri)
				{
					if (bodyPart.GetUri().AbsoluteUri.StartsWith("file:"))
					{
						src = string.Empty;
						foreach (Match bodyMatch in bodyMatches)
						{
							if (!string.IsNullOrEmpty(bodyMatch.Value))
							{
								// Strips the five-character "src=\"" prefix and the closing quote;
								// for "href=" one extra leading character remains, so only a
								// leading quote is trimmed afterwards.
								string matchStr = bodyMatch.Value.Substring(5, bodyMatch.Value.Length - 6);
								src = matchStr.TrimStart(new char[] { '"' });

								// The first link whose text occurs in the attachment's original
								// URI wins; src stays empty when no link matches, and then the
								// body is not rewritten.
								if (bodyPart.GetUri().OriginalString.IndexOf(src) == -1)
								{
									src = string.Empty;
								}
								else
									break;
							}
						}

						// The new content id is the file name, "@", then characters 0-7 and 9-16
						// of the upper-cased id with dashes removed, so the old id must hold at
						// least 17 characters after dash removal.
						string idgen = bodyPart.ContentId().ToUpper().Replace("-", string.Empty);
						string sanitizedUri = bodyPart.GetUri().Segments[bodyPart.GetUri().Segments.Length - 1];
						bodyPart.ContentId(sanitizedUri + "@" + idgen.Substring(0, 8) + "." + idgen.Substring(9, 8));
						if (src != string.Empty)
						{
							matchSrc = message.RewriteCidReferences(matchSrc, bodyPart, src);
						}
						// Clearing the URI keeps the attachment from being treated as a file link
						// again.
						bodyPart.SetUri(null);
					}
				}
			}
		}
		// Parts are cleared and the rewritten HTML is stored only after every attachment has been
		// handled.
		message.GetParts().Clear();
		message.SetHtmlBody(matchSrc);
	}

	/// <summary>
	/// Copies the headers of a part into an Outlook header collection.
	/// </summary>
	/// <param name="part">The mime bodypart to copy from.</param>
	/// <param name="outlookHeaders">The output collection.</param>
	private static void CopyHeaders(MimeBodyPart part, OutlookHeaderCollection outlookHeaders)
	{
		if (part == null)
		{
			throw new ArgumentNullException("part");
		}

		if (outlookHeaders == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}

		string[] keys = part.HeaderCollection().AllKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys[i];
			string key1;
			// Content-Type and Content-Transfer-Encoding are skipped because the Outlook
			// collection keeps its own body type and encoding.
			if ((key1 = key.ToLower()) != null)
			{
				if (key1 == "content-type")
					continue;
				if (key1 == "content-transfer-encoding")
					continue;
			}
			// Single-instance headers replace any existing value; all others are added, so
			// repeated headers keep every value.
			if (HeaderNames.IsSingleInstance(key))
			{
				outlookHeaders.ReplaceHeader(key, part.HeaderCollection().GetHeaderValue(key));
			}
			else
			{
				outlookHeaders.AddHeader(key, part.HeaderCollection().GetHeaderValue(key));
			}
		}
	}
}
