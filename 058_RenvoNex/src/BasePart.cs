// Written from its callers (MimeReader, MimeEntity, MailMessage2): a MIME part with a content body.
using System;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class BasePart : AsciiValidator
{
	internal Stream bodyStream;

	internal BasePart()
	{
		this.outlookHeaders = new OutlookHeaderCollection();
	}

	internal BasePart(OutlookHeaderCollection headers)
	{
		this.outlookHeaders = headers;
	}

	/// <summary>
	/// The decoded content; an empty stream when the part has none.
	/// </summary>
	internal Stream GetContentStream()
	{
		if (bodyStream == null)
			bodyStream = new MemoryStream(new byte[0]);
		return bodyStream;
	}

	internal void Load(Stream content)
	{
		bodyStream = content;
	}

	internal void Load(Stream content, ContentType contentType)
	{
		if (content != null)
			bodyStream = content;
		SetContentType(contentType);
	}

	/// <summary>
	/// Takes the content with the file name and media type it is known by.
	/// </summary>
	internal void Load(Stream content, string name, string mediaType)
	{
		ContentType contentType = new ContentType(mediaType);
		if (!string.IsNullOrEmpty(name))
			contentType.Name = name;
		Load(content, contentType);
	}

	internal void LoadContent(Stream content)
	{
		Load(content);
	}

	internal void ResetStream()
	{
		if (bodyStream != null && bodyStream.CanSeek)
			bodyStream.Position = 0;
	}

	internal void ResetContentStream()
	{
		ResetStream();
	}

	/// <summary>
	/// Sets the Content-Transfer-Encoding the content is written with.
	/// </summary>
	internal void SetTransferEncoding(SyncState3 encoding)
	{
		string name = encoding == SyncState3.Base64 ? "base64" : encoding == SyncState3.QuotedPrintable ? "quoted-printable" : encoding == SyncState3.EightBit ? "8bit" : "7bit";
		GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentTransferEncoding)] = name;
	}

	internal void SetData(byte[] data)
	{
		bodyStream = new MemoryStream(data);
	}

	/// <summary>
	/// The charset of the content, from the Content-Type charset parameter; null when none is named.
	/// </summary>
	internal Encoding ContentEncoding()
	{
		ContentType contentType = GetContentType();
		if (contentType == null || string.IsNullOrEmpty(contentType.CharSet))
			return null;
		try
		{
			return Encoding.GetEncoding(contentType.CharSet);
		}
		catch (ArgumentException)
		{
			return null;
		}
	}

	internal void ContentEncoding(Encoding value)
	{
		GetMimeType().CharSet = value == null ? null : value.WebName;
	}

	internal Encoding GetCharsetEncoding()
	{
		return ContentEncoding();
	}

	internal ContentType GetHeaderContentType()
	{
		return GetMimeType();
	}

	/// <summary>
	/// The content as text in its charset (US-ASCII when none is named).
	/// </summary>
	internal string GetText()
	{
		Stream stream = GetContentStream();
		ResetStream();
		MemoryStream copy = new MemoryStream();
		stream.CopyTo(copy);
		ResetStream();
		return (ContentEncoding() ?? Encoding.ASCII).GetString(copy.ToArray());
	}

	// Set while an attachment object prepares the part for writing (see Attachment3, MimeEntity2).
	internal bool fag;
	private bool isAttachment;

	/// <summary>
	/// A copy of the part with its own headers and content.
	/// </summary>
	internal BasePart fbh()
	{
		BasePart copy = new BasePart();
		foreach (string name in GetHeaders().OutllookKey)
			copy.GetHeaders()[name] = GetHeaders()[name];
		ContentType contentType = GetContentType();
		if (contentType != null)
			copy.SetContentType(contentType.Clone());
		ResetStream();
		MemoryStream data = new MemoryStream();
		GetContentStream().CopyTo(data);
		ResetStream();
		data.Position = 0;
		copy.bodyStream = data;
		copy.isAttachment = isAttachment;
		return copy;
	}

	internal void SetContentDescription(string value)
	{
		if (string.IsNullOrEmpty(value))
			GetHeaders().Remove("Content-Description");
		else
			GetHeaders()["Content-Description"] = value;
	}

	/// <summary>
	/// A part sent as a file: marked so by its attachment object, its Content-Disposition says attachment, or it names a file.
	/// </summary>
	internal bool IsAttachment
	{
		set { isAttachment = value; }
		get
		{
			if (isAttachment)
				return true;
			string disposition = GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentDisposition)];
			if (disposition != null && disposition.TrimStart().StartsWith("attachment", StringComparison.OrdinalIgnoreCase))
				return true;
			ContentType contentType = GetContentType();
			return contentType != null && !string.IsNullOrEmpty(contentType.Name) && !contentType.MediaType.StartsWith("text/", StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// The part's Content-Disposition, or null when it has none.
	/// </summary>
	internal ContentDisposition GetContentDisposition()
	{
		object value = GetHeaders().GetFirstValue(HeaderNames.GetName(ErrorCode4.ContentDisposition));
		ContentDisposition disposition = value as ContentDisposition;
		if (disposition == null && value != null && value.ToString().Trim().Length > 0)
		{
			disposition = new ContentDisposition(value.ToString());
			SetContentDisposition(disposition);
		}
		return disposition;
	}

	internal void SetContentDisposition(ContentDisposition value)
	{
		if (value == null)
			GetHeaders().Remove(HeaderNames.GetName(ErrorCode4.ContentDisposition));
		else
			GetHeaders().AppendValue(HeaderNames.GetName(ErrorCode4.ContentDisposition), value);
	}

	/// <summary>
	/// An attached whole message (message/rfc822).
	/// </summary>
	internal bool IsEmbedded()
	{
		ContentType contentType = GetContentType();
		return contentType != null && contentType.MediaType.Equals("message/rfc822", StringComparison.OrdinalIgnoreCase);
	}

	internal override void Send(IMimeSink writer, bool headersWritten)
	{
		if (!headersWritten)
			writer.WriteHeaders(GetHeaders());
		Stream output = writer.GetContentStream();
		WriteContent(output);
		output.Close();
	}

	/// <summary>
	/// Writes the content encoded as its Content-Transfer-Encoding header says (base64, quoted-printable, or as is).
	/// </summary>
	internal void WriteContent(Stream output)
	{
		ResetStream();
		MemoryStream copy = new MemoryStream();
		GetContentStream().CopyTo(copy);
		ResetStream();
		byte[] data = copy.ToArray();
		string transfer = (GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentTransferEncoding)] ?? string.Empty).Trim().ToLowerInvariant();
		byte[] encoded;
		if (transfer == "base64")
			encoded = Encoding.ASCII.GetBytes(System.Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks));
		else if (transfer == "quoted-printable")
			encoded = Encoding.ASCII.GetBytes(EncodeQuotedPrintable(data));
		else
			encoded = data;
		output.Write(encoded, 0, encoded.Length);
	}

	private static string EncodeQuotedPrintable(byte[] data)
	{
		StringBuilder sb = new StringBuilder();
		int line = 0;
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			if (b == (byte)'\r' && i + 1 < data.Length && data[i + 1] == (byte)'\n')
			{
				sb.Append("\r\n");
				i++;
				line = 0;
				continue;
			}
			string piece = (b >= 33 && b <= 126 && b != (byte)'=') || ((b == (byte)' ' || b == (byte)'\t') && i + 1 < data.Length && data[i + 1] != (byte)'\r')
				? ((char)b).ToString()
				: "=" + b.ToString("X2");
			if (line + piece.Length > 75)
			{
				sb.Append("=\r\n");
				line = 0;
			}
			sb.Append(piece);
			line += piece.Length;
		}
		return sb.ToString();
	}
}
