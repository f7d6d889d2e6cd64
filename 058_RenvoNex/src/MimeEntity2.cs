// Written from its callers (Attachment3 = alternate view, AttachmentPart = attachment, MailMessage2, the public Attachment):
// the content of an attachment or a view: one MIME part with its stream, type, name and id.
using System;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class MimeEntity2 : IDisposable
{
	internal BasePart yv;
	internal bool yu;

	internal MimeEntity2()
	{
		yv = new BasePart();
	}

	internal MimeEntity2(BasePart part)
	{
		yv = part ?? new BasePart();
	}

	internal MimeEntity2(string fileName) : this()
	{
		SetContentFromFile(fileName, null);
	}

	internal MimeEntity2(string fileName, string mediaType) : this()
	{
		SetContentFromFile(fileName, string.IsNullOrEmpty(mediaType) ? null : new ContentType(mediaType));
	}

	internal MimeEntity2(string fileName, ContentType contentType) : this()
	{
		SetContentFromFile(fileName, contentType);
	}

	internal MimeEntity2(Stream stream) : this()
	{
		SetContentStream(stream);
	}

	internal MimeEntity2(Stream stream, string mediaType) : this()
	{
		SetContentStream(stream);
		if (!string.IsNullOrEmpty(mediaType))
			yv.SetContentType(new ContentType(mediaType));
	}

	internal MimeEntity2(Stream stream, ContentType contentType) : this()
	{
		SetContentStream(stream);
		if (contentType != null)
			yv.SetContentType(contentType);
	}

	private void SetContentFromFile(string fileName, ContentType contentType)
	{
		if (string.IsNullOrEmpty(fileName))
			throw new ArgumentNullException("fileName");
		SetContentStream(new MemoryStream(File.ReadAllBytes(fileName)));
		yv.SetContentType(contentType ?? new ContentType());
	}

	internal static string GetFileName(string path)
	{
		return string.IsNullOrEmpty(path) ? path : Path.GetFileName(path);
	}

	// The part, under the names the callers use for it.
	internal BasePart zf() { return yv; }
	internal BasePart Writer { get { return yv; } }
	internal BasePart writer { get { return yv; } }
	internal BasePart mimePart { get { return yv; } }
	internal BasePart Part() { return yv; }
	internal BasePart GetPart() { return yv; }
	internal BasePart GetEntity() { return yv; }

	internal OutlookHeaderCollection Headers { get { return yv.GetHeaders(); } }
	internal OutlookHeaderCollection GetHeaders() { return yv.GetHeaders(); }

	/// <summary>
	/// The part's content type; a part without one gets application/octet-stream.
	/// </summary>
	internal ContentType GetContentType() { return yv.GetMimeType(); }
	// The form MailMessage2's S/MIME part search calls.
	internal ContentType ContentType() { return GetContentType(); }
	internal void SetContentType(ContentType value) { yv.SetContentType(value); }
	internal void Set(ContentType value) { yv.SetContentType(value); }
	internal string MediaType { get { return GetContentType().MediaType; } set { GetContentType().MediaType = value; } }

	internal string GetName() { return GetContentType().Name; }
	internal void SetName(string value) { GetContentType().Name = value; }
	internal string Name { get { return GetName(); } set { SetName(value); } }

	/// <summary>
	/// The Content-ID; a part without one gets a new unique id, so it can always be referenced.
	/// </summary>
	internal string GetContentId()
	{
		string id = yv.GetContentId();
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString();
			yv.SetContentId(id);
		}
		return id;
	}
	internal void SetContentId(string value) { yv.SetContentId(value); }
	internal string ContentId() { return GetContentId(); }

	internal Uri zd()
	{
		string location = yv.GetHeaders()["Content-Location"];
		return string.IsNullOrEmpty(location) ? null : new Uri(location, UriKind.RelativeOrAbsolute);
	}

	internal void ze(Uri value)
	{
		if (value == null)
			yv.GetHeaders().Remove("Content-Location");
		else
			yv.GetHeaders()["Content-Location"] = value.ToString();
	}

	internal string ContentLocation { get { Uri uri = zd(); return uri == null ? null : uri.ToString(); } }

	internal Stream GetContentStream()
	{
		if (yu)
			throw new ObjectDisposedException(GetType().FullName);
		return yv.GetContentStream();
	}

	internal Stream ContentStream() { return GetContentStream(); }
	internal Stream GetStream() { return GetContentStream(); }
	internal Stream GetData() { return GetContentStream(); }

	internal void SetContentStream(Stream stream)
	{
		if (yu)
			throw new ObjectDisposedException(GetType().FullName);
		if (stream == null)
			throw new ArgumentNullException("stream");
		yv.Load(stream);
	}

	internal void SetData(Stream stream) { SetContentStream(stream); }

	/// <summary>
	/// Text content in the given encoding (UTF-8 when none) and media type (text/plain when none).
	/// </summary>
	internal void zb(string content, Encoding encoding, string mediaType, SyncState3 transfer)
	{
		if (content == null)
			throw new ArgumentNullException("content");
		if (encoding == null)
			encoding = AsciiValidator.IsAscii(content, true) ? Encoding.ASCII : Encoding.UTF8;
		ContentType contentType = new ContentType(string.IsNullOrEmpty(mediaType) ? "text/plain" : mediaType);
		contentType.CharSet = encoding.WebName;
		SetText(content, contentType, transfer);
	}

	internal void SetText(string content, Encoding encoding, string mediaType)
	{
		zb(content, encoding, mediaType, encoding == null || encoding == Encoding.ASCII ? SyncState3.SevenBit : SyncState3.Base64);
	}

	internal void ze(string content, ContentType contentType, SyncState3 transfer)
	{
		if (contentType == null)
			contentType = new ContentType("text/plain");
		if (string.IsNullOrEmpty(contentType.CharSet))
			contentType.CharSet = AsciiValidator.IsAscii(content, true) ? "us-ascii" : "utf-8";
		SetText(content, contentType, transfer);
	}

	internal void SetContent(byte[] content)
	{
		SetContentStream(new MemoryStream(content));
	}

	internal void SetContent(string content, ContentType contentType)
	{
		ze(content, contentType, AsciiValidator.IsAscii(content, true) ? SyncState3.SevenBit : SyncState3.Base64);
	}

	private void SetText(string content, ContentType contentType, SyncState3 transfer)
	{
		Encoding encoding;
		try
		{
			encoding = Encoding.GetEncoding(contentType.CharSet);
		}
		catch (ArgumentException)
		{
			encoding = Encoding.UTF8;
		}
		yv.Load(new MemoryStream(encoding.GetBytes(content)));
		yv.SetContentType(contentType);
		string name = transfer == SyncState3.Base64 ? "base64" : transfer == SyncState3.QuotedPrintable ? "quoted-printable" : transfer == SyncState3.EightBit ? "8bit" : "7bit";
		yv.GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentTransferEncoding)] = name;
	}

	/// <summary>
	/// Gives the part the headers it is written with: its transfer encoding (base64 unless it is plain ASCII text)
	/// and, for an attachment, a Content-Disposition naming the file.
	/// </summary>
	internal void Prepare()
	{
		OutlookHeaderCollection headers = yv.GetHeaders();
		string transferName = HeaderNames.GetName(ErrorCode4.ContentTransferEncoding);
		if (string.IsNullOrEmpty(headers[transferName]))
			headers[transferName] = "base64";
		if (yv.IsAttachment)
		{
			string name = GetContentType().Name;
			headers[HeaderNames.GetName(ErrorCode4.ContentDisposition)] = string.IsNullOrEmpty(name)
				? "attachment"
				: "attachment; filename=\"" + name.Replace("\"", "\\\"") + "\"";
		}
	}

	internal string GetFileName()
	{
		string disposition = yv.GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentDisposition)];
		if (disposition != null)
		{
			int index = disposition.IndexOf("filename=", StringComparison.OrdinalIgnoreCase);
			if (index >= 0)
			{
				string value = disposition.Substring(index + 9).Split(';')[0].Trim();
				if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
					value = value.Substring(1, value.Length - 2).Replace("\\\"", "\"");
				return AsciiValidator.DecodeWords(value);
			}
		}
		return GetName();
	}

	internal void SetFileName(string value)
	{
		SetName(value);
	}

	internal string FileName() { return GetFileName(); }
	internal void FileName(string value) { SetFileName(value); }

	// The forms MailMessage2 uses when it builds parts from an IMAP body structure (MessagePart).
	internal void Set(SyncState3 transferEncoding) { yv.SetTransferEncoding(transferEncoding); }

	internal void SetBody(Stream body)
	{
		// A structure part whose content was not fetched has no body; the entity then stays empty.
		if (body != null)
			SetData(body);
	}

	/// <summary>
	/// Writes the decoded content to stream.
	/// </summary>
	internal void WriteContent(Stream stream)
	{
		Stream content = GetContentStream();
		yv.ResetStream();
		content.CopyTo(stream);
		yv.ResetStream();
	}

	internal void WriteTo(Stream stream) { WriteContent(stream); }
	internal void SaveTo(Stream stream) { WriteContent(stream); }

	internal string GetContent()
	{
		return yv.GetText();
	}

	internal MimeEntity2 CreateCopy()
	{
		MimeEntity2 copy = (MimeEntity2)MemberwiseClone();
		copy.yv = yv.fbh();
		return copy;
	}

	public void Dispose()
	{
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (yu)
			return;
		if (disposing && yv.bodyStream != null)
			yv.bodyStream.Close();
		yu = true;
	}
}
