/*
 * Converts a mail message to and from other forms. It loads a message from an Outlook item's
 * base64 MIME content, writes its headers or whole body to MIME sinks and streams, and packs it
 * into an embedded Outlook message. It also builds the DSN NOTIFY parameter. Every full write path
 * calls BuildMessage before Headers.Write or BeginWrite, so the message is assembled before
 * output. Private helpers set code pages from compressed RTF, turn file-linked views into
 * content-id references, copy part headers and repack attachments as TNEF.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;

internal partial class MailMessage2
{
	/// <summary>
	/// Headers parsed from the MIME content win: an item header is added only when the message
	/// lacks that name. Null entries and entries with empty names are skipped.
	/// Convert.FromBase64String throws FormatException on malformed content.
	/// </summary>
	internal static MailMessage2 FromOutlookItem(MessageItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException("item");
		}
		if (item.MimeContent == null)
		{
			throw new ArgumentException("The given item does not contain mime content");
		}

		byte[] data = Convert.FromBase64String(item.MimeContent.Value);
		MailMessage2 result;
		using (MemoryStream stream = new MemoryStream(data))
		{
			MailMessage2 message = DetectAndLoad(stream);
			if (item.InternetMessageHeaders != null && item.InternetMessageHeaders.Length > 0)
			{
				OutlookHeader[] headers = item.InternetMessageHeaders;
				for (int i = 0; i < headers.Length; i++)
				{
					OutlookHeader header = headers[i];
					if (header == null || string.IsNullOrEmpty(header.HeaderName))
					{
						continue;
					}
					if (!message.GetContacts().ContainsHeader(header.HeaderName))
					{
						message.GetContacts()[header.HeaderName] = header.Value;
					}
				}
			}
			// The message is built from the bytes during loading, so the memory stream can be
			// disposed once the using block ends.
			result = message;
		}
		return result;
	}

	internal void SetMimeMessage(MessageHeaders headers)
	{
		Headers.CopyFrom(headers);
	}

	internal void LoadFromStream(Stream stream)
	{
		MimeReader reader = new MimeReader(stream);
		MimeEntity entity = reader.ReadEntity();
		ParseHeaders(entity);
	}

	/// <summary>
	/// Only the header collection is written here, not the body. Flush and Close run before
	/// buffer.ToString so text still held by the writer reaches the buffer.
	/// </summary>
	internal string ToMimeString()
	{
		string result;
		using (StringBuffer buffer = new StringBuffer())
		{
			LineWrapWriter writer = new LineWrapWriter(buffer);
			writer.WriteHeaders(Headers.BuildHeaderCollection());
			writer.Flush();
			writer.Close();
			result = buffer.ToString();
		}
		return result;
	}

	internal void Initialize()
	{
	}

	internal void SetHeaderText(string value)
	{
		Headers.MessageId = value;
	}

	internal void WriteStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		LineWrapWriter writer = new LineWrapWriter(stream);
		WriteWithCharset(writer, true);
		writer.Finish(true);
	}

	/// <summary>
	/// A body content type with no charset gets BodyEncoding2().BodyName, so the output names the
	/// encoding; an existing charset is left as it is.
	/// </summary>
	internal void WriteWithCharset(IMimeSink sink, bool flag)
	{
		BuildMessage();
		if (Headers.Body.GetContentType() != null && Headers.Body.GetContentType().CharSet == null)
		{
			Headers.Body.GetContentType().CharSet = BodyEncoding2().BodyName;
		}
		Headers.Write(sink, flag);
	}

	/// <summary>
	/// Same as WriteWithCharset but without the charset default.
	/// </summary>
	internal void SaveTo(IMimeSink sink, bool flag)
	{
		BuildMessage();
		Headers.Write(sink, flag);
	}

	/// <summary>
	/// BuildMessage runs synchronously before the write starts. EndSaveTo must be given the
	/// IAsyncResult returned here.
	/// </summary>
	internal IAsyncResult BeginSaveTo(IMimeSink sink, bool flag, AsyncCallback callback, object state)
	{
		BuildMessage();
		return Headers.BeginWrite(sink, flag, callback, state);
	}

	internal void EndSaveTo(IAsyncResult result)
	{
		Headers.EndWrite(result);
	}

	/// <summary>
	/// Never is matched only when it is the whole value; otherwise flags join in the fixed order
	/// SUCCESS, FAILURE, DELAY. For example, OnSuccess|Delay gives " NOTIFY=SUCCESS,DELAY".
	/// </summary>
	internal string GetDsnNotifyString()
	{
		if (Content == SyncFlags.None)
		{
			return string.Empty;
		}

		StringBuilder builder = new StringBuilder(" NOTIFY=");
		bool hasValue = false;
		if (Content == SyncFlags.Never)
		{
			builder.Append("NEVER");
			return builder.ToString();
		}
		if ((Content & SyncFlags.OnSuccess) != 0)
		{
			builder.Append("SUCCESS");
			hasValue = true;
		}
		if ((Content & SyncFlags.OnFailure) != 0)
		{
			if (hasValue)
			{
				builder.Append(",");
			}
			builder.Append("FAILURE");
			hasValue = true;
		}
		if ((Content & SyncFlags.Delay) != 0)
		{
			if (hasValue)
			{
				builder.Append(",");
			}
			builder.Append("DELAY");
		}
		return builder.ToString();
	}

	internal void SelectBodyParts(MessageView view, ref MessagePart textPart, ref MessagePart htmlPart)
	{
		string mediaType = view.GetContentType().MediaType;
		// Exact, case-sensitive string match; any other media type, including other casings, goes
		// to FindBodyParts.
		switch (mediaType)
		{
			case "multipart/related":
				CollectBodyParts(view, ref textPart, ref htmlPart);
				return;
			case "multipart/alternative":
				ScanAlternativeParts(view, ref textPart, ref htmlPart);
				return;
			default:
				FindBodyParts(view, ref textPart, ref htmlPart);
				return;
		}
	}

	/// <summary>
	/// Serialises the message through SaveTo into memory and stores it base64-encoded as the MIME
	/// content. When includeRecipients is true, the sender and From come from From(), and From is
	/// set only if still empty.
	/// </summary>
	internal EmbeddedMessage ApplyTnefMessage(bool includeRecipients)
	{
		EmbeddedMessage message = new EmbeddedMessage();
		message.MimeContent = new HeaderSet();
		MemoryStream stream = new MemoryStream();
		LineWrapWriter writer = new LineWrapWriter(stream);
		SaveTo(writer, true);
		message.MimeContent.Value = Convert.ToBase64String(stream.ToArray());
		OutlookMessage2 outlookMessage = OutlookMessage2.FromMessageData(this);
		message.ItemClass = outlookMessage.GetMessageClass();

		if (From() != null && includeRecipients)
		{
			message.SetSender(new MailboxHolder());
			message.GetSender().Item = new EmailAddressType();
			message.GetSender().Item.EmailAddress = From().Address;
			if (message.GetFrom() == null)
			{
				message.SetFrom(new MailboxHolder());
				message.GetFrom().Item = new EmailAddressType();
				message.GetFrom().Item.EmailAddress = From().Address;
			}
		}

		if (BccAddresses() != null && BccAddresses().Count > 0 && includeRecipients)
		{
			// One SMTP recipient per Bcc address, kept in the same order.
			message.ToRecipients = new EmailAddressType[BccAddresses().Count];
			for (int i = 0; i < BccAddresses().Count; i++)
			{
				message.ToRecipients[i] = new EmailAddressType();
				message.ToRecipients[i].EmailAddress = BccAddresses()[i].Address;
				message.ToRecipients[i].RoutingType = "SMTP";
			}
		}
		return message;
	}

	/// <summary>
	/// Alternate views plus the subparts of each Attachment3 body part. For example, 2 views and
	/// body parts with 3 and 0 subparts give 5.
	/// </summary>
	internal int CountAllParts()
	{
		int count = AlternateViews2().Count;
		for (int i = 0; i < BodyParts().Count; i++)
		{
			Attachment3 view = BodyParts()[i] as Attachment3;
			if (view != null && view.GetParts() != null && view.GetParts().Count > 0)
			{
				count += view.GetParts().Count;
			}
		}
		return count;
	}

	protected virtual void Dispose(bool disposing)
	{
		// IsDirty marks disposal done. It is set before the members are disposed, so repeated
		// calls return at once.
		if (!disposing || IsDirty)
		{
			return;
		}
		IsDirty = true;
		if (Attachments2 != null)
		{
			Attachments2.Dispose();
		}
		if (Attachments3 != null)
		{
			Attachments3.Dispose();
		}
		if (CurrentPart != null)
		{
			CurrentPart.Dispose();
		}
	}

	private static void ApplyCodePage(OutlookMessage2 message)
	{
		byte[] rtf = message.ReadBytes(ConstantTable.RtfCompressed);
		if (rtf == null)
		{
			return;
		}
		int position = RtfCompression.IndexOf(rtf, "\\deflang");
		// A match at index 0 is treated the same as no match.
		if (position <= 0)
		{
			return;
		}

		// 8 is the length of "\deflang", so start is the first digit. For example, "\deflang1033\"
		// parses "1033".
		int start = position + 8;
		int end = RtfCompression.IndexOfFrom(rtf, "\\", start);
		int languageId;
		// If parsing fails, languageId stays 0 and the message code page is unchanged. Recipients
		// and attachments still receive message.CodePage.
		int.TryParse(RtfCompression.GetAsciiString(rtf, start, end - start), out languageId);
		if (languageId != 0)
		{
			CultureInfo culture = new CultureInfo(languageId);
			message.CodePageValue = culture.TextInfo.ANSICodePage;
		}

		foreach (OutlookRecipient recipient in message.GetRecipients())
		{
			recipient.CodePageValue = message.CodePage;
		}
		foreach (OutlookAttachment attachment in message.GetAttachments())
		{
			attachment.CodePageValue = message.CodePage;
		}
	}

	/// <summary>
	/// For each alternate view linked by an absolute file: URI, the first src/href value found
	/// inside the link's original string is rewritten to a content-id reference. The entry gets a
	/// generated content id and loses its link. Body parts are then cleared and the HTML is stored.
	/// </summary>
	private static void EmbedLinkedResources(ref MailMessage2 message)
	{
		string html = message.HtmlBody();
		MatchCollection matches = Regex.Matches(html, "(src=|href=)\".+?\"", RegexOptions.None);
		foreach (ContentEntry entry in message.AlternateViews)
		{
			if (entry.GetContentLink() == null || !entry.GetContentLink().IsAbsoluteUri || !entry.GetContentLink().AbsoluteUri.StartsWith("file:"))
			{
				continue;
			}

			string source = string.Empty;
			foreach (Match match in matches)
			{
				if (string.IsNullOrEmpty(match.Value))
				{
					continue;
				}
				// For src="a.png" (11 chars), Substring(5, 5) gives a.png. For href= the leading
				// quote is left in place, and TrimStart removes it.
				source = match.Value.Substring(5, match.Value.Length - 6).TrimStart(new char[] { '"' });
				if (entry.GetContentLink().OriginalString.IndexOf(source) != -1)
				{
					break;
				}
				// Resetting here means that after the loop, source holds either the matching value
				// or an empty string.
				source = string.Empty;
			}

			string id = entry.GetId().ToUpper().Replace("-", string.Empty);
			entry.SetContentId(string.Concat(new string[]
			{
				entry.GetContentLink().Segments[entry.GetContentLink().Segments.Length - 1],
				"@",
				id.Substring(0, 8),
				".",
				id.Substring(9, 8)
			}));
			if (source != string.Empty)
			{
				html = message.ReplaceContentIdReferences(html, entry, source);
			}
			entry.SetContentLink(null);
		}
		message.BodyParts().Clear();
		message.SetDisplayName(html);
	}

	private static void CopyHeaders(BasePart part, OutlookHeaderCollection outlookHeaders)
	{
		if (part == null)
		{
			throw new ArgumentNullException("part");
		}
		if (outlookHeaders == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}

		string[] keys = part.GetHeaders().AllKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			string name = keys[i];
			string lowerName = name.ToLower();
			// Compared in lowercase, so these two headers are skipped in any casing.
			if (lowerName == "content-type" || lowerName == "content-transfer-encoding")
			{
				continue;
			}
			// Unique headers replace any existing value, others are inserted. Only the first value
			// of each name is copied.
			if (HeaderNames.IsUniqueHeader(name))
			{
				outlookHeaders.SetHeaderValue(name, part.GetHeaders().GetFirstValue(name));
			}
			else
			{
				outlookHeaders.InsertValue(name, part.GetHeaders().GetFirstValue(name));
			}
		}
	}

	private void RebuildTnefAttachment()
	{
		if (BodyStream == null)
		{
			return;
		}
		// When BodyStream is set, both collections are simply emptied.
		if (BodyStream.IsSet)
		{
			Attachments3.Clear();
			Attachments2.Clear();
			return;
		}

		// Items are handed to BodyStream before the collections are cleared. Clearing first would
		// leave nothing to pack into the TNEF attachment.
		BodyStream.AddAttachments(Attachments3);
		BodyStream.AddAlternateViews(Attachments2);
		Attachments3.Clear();
		Attachments2.Clear();
		MemoryStream stream = new MemoryStream();
		BodyStream.WriteAttributes(stream);
		Attachments3.Add(new AttachmentPart(stream, BodyStream.FileName, "application/ms-tnef").ToAttachment());
	}
}
