/*
 * Holds the properties of one MIME part (content type, body, charset, name, transfer-encoding name
 * and length) as plain getter and setter pairs with no checks, and maps the encoding name to a
 * TransferEncoding value.
 */
using System;
using RenvoNex;
using RenvoNex.Implementation.Imap;
using RenvoNex.Mime;

internal class MimePart2
{
	private RenvoNex.ContentType contentType;

	private CategoryItem body;

	private string charset;

	private string name;

	private string encodingName;

	/// <summary>
	/// Stored as given; nothing here derives it from the body.
	/// </summary>
	private long length;

	internal RenvoNex.ContentType ContentType()
	{
		return contentType;
	}

	internal void SetContentType(RenvoNex.ContentType value)
	{
		contentType = value;
	}

	internal CategoryItem Body()
	{
		return body;
	}

	internal void SetBody(CategoryItem value)
	{
		body = value;
	}

	internal string Charset()
	{
		return charset;
	}

	internal void SetCharset(string value)
	{
		charset = value;
	}

	internal string Name()
	{
		return name;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	internal string EncodingName()
	{
		return encodingName;
	}

	internal void SetEncodingName(string value)
	{
		encodingName = value;
	}

	internal long Length()
	{
		return length;
	}

	internal void SetLength(long value)
	{
		length = value;
	}

	internal RenvoNex.Mime.TransferEncoding TransferEncoding()
	{
		// A null or empty name falls back to EightBit, as does any unknown name.
		if (string.IsNullOrEmpty(encodingName))
		{
			return RenvoNex.Mime.TransferEncoding.EightBit;
		}
		// Matching ignores case, so "BASE64" gives Base64.
		switch (encodingName.ToLower())
		{
		case "base64":
			return RenvoNex.Mime.TransferEncoding.Base64;
		case "quoted-printable":
			return RenvoNex.Mime.TransferEncoding.QuotedPrintable;
		case "7bit":
			return RenvoNex.Mime.TransferEncoding.SevenBit;
		default:
			return RenvoNex.Mime.TransferEncoding.EightBit;
		}
	}
}
