// Written from its callers (ImapFetchParser's BODYSTRUCTURE parser and fetches, MailMessage2's body-part search):
// one part of a message's structure: its part number ("1", "2.1"; empty for the root of a single-part message),
// content type, Content-ID, transfer encoding, size and disposition, and its content when it has been read.
using System;
using System.IO;
using RenvoNex;

internal class MessagePart
{
	private string partNumber;
	private ContentType contentType;
	private string contentId;
	private SyncState3 transferEncoding = SyncState3.SevenBit;
	private long size;
	private ContentDisposition disposition;
	private Stream body;

	internal string PartNumber()
	{
		return partNumber;
	}

	internal void SetPartNumber(string value)
	{
		partNumber = value;
	}

	internal ContentType GetContentType()
	{
		return contentType;
	}

	internal void SetContentType(ContentType value)
	{
		contentType = value;
	}

	internal string ContentId()
	{
		return contentId;
	}

	internal void SetContentId(string value)
	{
		contentId = value;
	}

	internal SyncState3 TransferEncoding()
	{
		return transferEncoding;
	}

	internal SyncState3 GetTransferEncoding()
	{
		return transferEncoding;
	}

	/// <summary>
	/// The Content-Transfer-Encoding name ("base64", "quoted-printable", "8bit", "binary"); anything else is 7bit.
	/// </summary>
	internal void SetTransferEncoding(string value)
	{
		switch ((value ?? string.Empty).Trim().ToLowerInvariant())
		{
			case "base64":
				transferEncoding = SyncState3.Base64;
				break;
			case "quoted-printable":
				transferEncoding = SyncState3.QuotedPrintable;
				break;
			case "8bit":
			case "binary":
				transferEncoding = SyncState3.EightBit;
				break;
			default:
				transferEncoding = SyncState3.SevenBit;
				break;
		}
	}

	internal long GetSize()
	{
		return size;
	}

	internal void SetSize(long value)
	{
		size = value;
	}

	internal ContentDisposition GetDisposition()
	{
		return disposition;
	}

	internal void SetContentDisposition(ContentDisposition value)
	{
		disposition = value;
	}

	internal Stream GetBody()
	{
		return body;
	}

	internal void SetBody(Stream value)
	{
		body = value;
	}

	/// <summary>
	/// The file name of the disposition, else the name parameter of the content type.
	/// </summary>
	internal string GetFileName()
	{
		if (disposition != null && !string.IsNullOrEmpty(disposition.FileName))
		{
			return disposition.FileName;
		}
		return contentType == null ? null : contentType.Name;
	}
}
