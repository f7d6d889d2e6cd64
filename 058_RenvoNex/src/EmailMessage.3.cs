/*
 * Turns a parsed MIME tree into this message's state and can pack TNEF content back into one
 * attachment. ReadHeaders is the entry point: it stores the envelope headers and passes the root
 * content to ProcessPart. ProcessPart sends each part by media type to a multipart walker, to a
 * text reader, to the TNEF reader, or to EncodeMimePart. The readers share the Body, Preamble,
 * IsHtml, mapiProvider and encoding fields. Only the first non-empty text of each kind is kept;
 * later text of that kind is passed to EncodeMimePart. ResetState empties all of this again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Implementation.Messages;

internal partial class EmailMessage
{
	/// <summary>
	/// Packs the TNEF content back into a single "application/ms-tnef" attachment.
	/// </summary>
	private void BuildTnefAttachment()
	{
		// With no provider there is no TNEF content to repack, so the collections are left as they
		// are.
		if (mapiProvider == null)
			return;

		// ReadTnefPart sets IsValid to true on every provider it keeps, so such a provider leads
		// to both collections being emptied with nothing repacked.
		if (mapiProvider.IsValid)
		{
			Attachments.Clear();
			Recipients.Clear();
			return;
		}

		// The provider takes in the current attachments and views before the two collections are
		// cleared, because clearing first would leave it nothing to record.
		mapiProvider.BuildAttachmentAttributes(Attachments);
		mapiProvider.BuildBodyViews(Recipients);
		Attachments.Clear();
		Recipients.Clear();

		// The provider serialises itself into this stream, which then becomes the content of the
		// single replacement attachment.
		MemoryStream stream = new MemoryStream();
		mapiProvider.WriteTo(stream);
		Attachments.Add(new MimePart(stream, mapiProvider.FileName, "application/ms-tnef").CreateAttachment());
	}

	/// <summary>
	/// Puts the message back into its initial, empty state.
	/// </summary>
	private void ResetState()
	{
		// Each collection gets a fresh instance rather than being cleared.
		Recipients = new AlternateViewCollection();
		Attachments = new AttachmentCollection();
		Attachments2 = new DisposableItemCollection();
		alternateView = null;
		BodyHtml = null;
		Body = null;
		Preamble = null;
		bodyEncoding = null;
		IsHtml = false;
		isRead = false;
		IsClosed = false;
		Envelope = null;
		deliveryNotification = DeliveryNotificationOptions.None;
	}

	/// <summary>
	/// Reads the headers and the parts of the given content.
	/// </summary>
	/// <param name="content"></param>
	private void ReadHeaders(TaldarenContent content)
	{
		// The envelope is stored before the body is walked, so it exists by the time any part
		// handler runs.
		Envelope = new MailMessageHeaders(content.HeaderCollection());
		ProcessPart(content);

		Encoding headerEncoding = content.GetEncoding();
		// The header encoding fills in only when no encoding is set after the parts are processed,
		// so an existing value is kept.
		if (headerEncoding != null && encoding == null)
		{
			encoding = headerEncoding;
		}
	}

	/// <summary>
	/// Sorts the parts of a "multipart/alternative" part.
	/// </summary>
	/// <param name="part"></param>
	private void ClassifyParts(MailPart part)
	{
		if (part == null)
			return;

		if (!(part is MimeMultipart))
			return;

		Collection<MailPart> parts = ((MimeMultipart)part).GetParts();
		if (parts == null)
			return;

		if (parts.Count < 1)
			return;

		foreach (MailPart item in parts)
		{
			// Every child is cast to MimeBodyPart without a check.
			MimeBodyPart bodyPart = (MimeBodyPart)item;

			ContentType contentType = bodyPart.ContentType();
			if (contentType == null)
			{
				// A child with no type is treated as opaque binary, and that type is written back
				// onto the part.
				contentType = new ContentType("application/octet-stream");
				bodyPart.ContentType(contentType);
			}

			string mediaType = contentType.MediaType.ToLower();
			switch (mediaType)
			{
				case "multipart/mixed":
					CollectBodyParts(bodyPart, true);
					break;

				case "multipart/related":
					MimePart3 view = new MimePart3();
					CollectAttachments(bodyPart, view);
					GetAlternateViews().Add(view);
					break;

				// Plain text goes to ReadHtmlBody, which fills Preamble, and HTML goes to
				// ReadTextPart, which fills Body. Both pass false, so nested text keeps its
				// trailing line break.
				case "text/plain":
					ReadHtmlBody(bodyPart, false, null);
					break;

				case "text/html":
					ReadTextPart(bodyPart, false, null);
					break;

				default:
					GetAlternateViews().Add(new MimePart3(bodyPart));
					break;
			}
		}
	}

	/// <summary>
	/// Reads the text of a body part, or hands it on as an attachment.
	/// </summary>
	/// <param name="part"></param>
	/// <param name="trimLineEnd"></param>
	/// <param name="view"></param>
	/// <returns></returns>
	private string ReadBodyText(MimeBodyPart part, bool trimLineEnd, MimePart3 view)
	{
		string text = null;

		// The attachment check runs only when no view is supplied; text destined for a caller's
		// view is always read.
		if (view == null)
		{
			CategoryItem disposition = part.GetContentDisposition();
			if (disposition != null && disposition.GetDispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
			{
				EncodeMimePart(part, trimLineEnd);
				return text;
			}
		}

		if (part.GetContentStream() == null)
			return text;

		if (part.GetContentStream().Length == 0L)
			return text;

		ContentType contentType = part.ContentType();

		Encoding textEncoding;
		// An unknown or missing charset falls back to UTF-8.
		if (contentType == null || !CodePageInfo.TryGetEncoding(contentType.CharSet, out textEncoding))
		{
			textEncoding = Encoding.UTF8;
		}

		// iso-2022-jp content that holds 8-bit bytes is read as Shift-JIS
		if (textEncoding.CodePage == 50220 && IsAsciiOnly(part.GetContentStream()))
		{
			textEncoding = Encoding.GetEncoding(932);
		}

		// The stream is moved back to its start before reading, whether or not the byte scan above
		// ran.
		part.RewindContent();

		string content;
		using (StreamReader reader = new StreamReader(part.GetContentStream(), textEncoding))
		{
			content = reader.ReadToEnd();

			// Only one trailing line ending is removed: "Hi\r\n" and "Hi\n" both become "Hi", and
			// "Hi\n\n" becomes "Hi\n".
			if (trimLineEnd && !string.IsNullOrEmpty(content))
			{
				if (content.EndsWith("\r\n"))
				{
					content = content.Substring(0, content.Length - 2);
				}
				else if (content[content.Length - 1] == '\n')
				{
					content = content.Substring(0, content.Length - 1);
				}
			}
		}

		// Empty text yields null, so callers that test their field for null will try the next part
		// of that kind.
		if (string.IsNullOrEmpty(content))
			return text;

		text = content;

		// When the caller supplies a view, the text and headers go into it and it is not added
		// here; otherwise a new view is built and added to the alternate views.
		if (view != null)
		{
			view.SetStringContent(text, contentType);
			CopyHeaders(part, view.Part().Headers);
			return text;
		}

		view = MimePart3.CreateWithContentType(text, contentType);
		CopyHeaders(part, view.Part().Headers);
		GetAlternateViews().Add(view);
		return text;
	}

	/// <summary>
	/// Returns true as soon as a byte with the high bit set is found.
	/// The stream is rewound in both cases.
	/// </summary>
	/// <param name="stream"></param>
	/// <returns></returns>
	private bool IsAsciiOnly(Stream stream)
	{
		int value;
		// Reading starts at the current position. For example, a 0x41 byte passes and a 0xA4 byte
		// returns true. Setting Position needs a seekable stream.
		while ((value = stream.ReadByte()) != -1)
		{
			if ((value & 128) > 0)
			{
				stream.Position = 0L;
				return true;
			}
		}

		stream.Position = 0L;
		return false;
	}

	/// <summary>
	/// Dispatches a part by its media type.
	/// </summary>
	/// <param name="content"></param>
	private void ProcessPart(TaldarenContent content)
	{
		if (content == null)
			throw new ArgumentNullException("mime");

		// isRead is overwritten from every part passed through here.
		isRead = content.IsRead();

		ContentType contentType = content.ContentType();
		if (contentType == null)
		{
			// A part with no type defaults to text/plain here, unlike the octet-stream default in
			// ClassifyParts.
			contentType = new ContentType("text/plain");
			content.ContentType(contentType);
		}

		string mediaType = contentType.MediaType.ToLower();
		switch (mediaType)
		{
			case "multipart/parallel":
			case "multipart/mixed":
				CollectBodyParts(content, true);
				return;

			case "multipart/related":
				ExtractAttachments(content);
				return;

			case "multipart/alternative":
				ClassifyParts(content);
				return;

			case "text/plain":
				ReadHtmlBody((MimeBodyPart)content, true, null);
				return;

			case "text/html":
				ReadTextPart((MimeBodyPart)content, true, null);
				return;

			case "application/pkcs7-mime":
				EncodeMimePart((MimeBodyPart)content, true);
				return;

			case "application/ms-tnef":
				ReadTnefPart((MimeBodyPart)content);
				return;
		}

		// The prefix checks run only after the exact matches fail. For example, "multipart/signed"
		// is walked as mixed content, "text/calendar" is read as plain text, and any other type
		// falls through to EncodeMimePart.
		if (mediaType.StartsWith("multipart/"))
		{
			CollectBodyParts(content, true);
			return;
		}

		if (mediaType.StartsWith("text/"))
		{
			ReadHtmlBody((MimeBodyPart)content, true, null);
			return;
		}

		EncodeMimePart((MimeBodyPart)content, true);
	}

	private void ReadTextPart(MimeBodyPart part, bool trimLineEnd, MimePart3 view)
	{
		if (part == null)
			return;

		// Once Body holds HTML, each further HTML part is handed to EncodeMimePart.
		if (Body != null)
		{
			EncodeMimePart(part, trimLineEnd);
			return;
		}

		Body = ReadBodyText(part, trimLineEnd, view);
		// IsHtml is set only when text was actually read, so an empty HTML part leaves the message
		// marked as plain text.
		if (!string.IsNullOrEmpty(Body))
		{
			IsHtml = true;
		}
	}

	private void ReadHtmlBody(MimeBodyPart part, bool trimLineEnd, MimePart3 view)
	{
		if (part == null)
			return;

		// Once Preamble is filled, each further plain-text part is handed to EncodeMimePart.
		if (Preamble != null)
		{
			EncodeMimePart(part, trimLineEnd);
			return;
		}

		Preamble = ReadBodyText(part, trimLineEnd, view);
	}

	/// <summary>
	/// Reads a TNEF part and keeps it as the message's MAPI provider.
	/// </summary>
	/// <param name="part"></param>
	private void ReadTnefPart(MimeBodyPart part)
	{
		if (part == null)
			throw new ArgumentNullException("part");

		part.RewindContent();
		// The bytes are copied into a separate array because the BinaryReader closes the part's
		// stream when it is disposed, while the TnefMessage needs a stream that stays open.
		using (BinaryReader reader = new BinaryReader(part.GetContentStream()))
		{
			byte[] data = new byte[reader.BaseStream.Length];
			reader.Read(data, 0, data.Length);

			// The provider is kept only when the part is recognised as TNEF and this message has
			// not been disposed. Its body is extracted before the IsValid flag is set.
			if (TnefMessage.IsTnefPart(part) && !isDisposed)
			{
				TnefMessage message = new TnefMessage(new MemoryStream(data));
				ExtractTnefBody(message);
				message.IsValid = true;
				mapiProvider = message;
			}
		}
	}

	/// <summary>
	/// Reads the text and attached messages of a report part.
	/// </summary>
	/// <param name="part"></param>
	private void CollectAttachments(MailPart part)
	{
		if (part == null)
			return;

		if (!(part is MimeMultipart))
			return;

		Collection<MailPart> parts = ((MimeMultipart)part).GetParts();
		if (parts == null)
			return;

		if (parts.Count < 1)
			return;

		for (int i = 0; i < parts.Count; i++)
		{
			ContentType contentType = parts[i].ContentType();
			// A report child with no type is treated as plain text, and that type is written back
			// onto the child.
			if (contentType == null)
			{
				contentType = new ContentType("text/plain");
				parts[i].ContentType(contentType);
			}

			string mediaType = contentType.MediaType.ToLower();
			switch (mediaType)
			{
				case "text/plain":
					// The "as" cast gives null for a non-body part, and ReadHtmlBody then returns
					// without doing anything.
					ReadHtmlBody(parts[i] as MimeBodyPart, false, null);
					break;

				// Delivery-status and attached-message children become attachments; children of
				// any other type are ignored.
				case "message/delivery-status":
					GetAttachments().Add(new MimePart((MimeBodyPart)parts[i]).CreateAttachment());
					break;

				case "message/rfc822":
					GetAttachments().Add(new MimePart((MimeBodyPart)parts[i]).CreateAttachment());
					break;
			}
		}
	}
}
