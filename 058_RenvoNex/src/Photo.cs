/*
 * Holds a picture for a VCardProperty, either as bytes or as a URI, with an optional picture
 * format. The internal constructor reads a property: its reference kind decides between URI and
 * inline bytes, and the first TYPE parameter sets the format. ToMimeEntity builds a property the
 * other way, with FormatName turning the format back into TYPE text.
 */
using System;

internal sealed class Photo
{
	private byte[] data;

	private ReadState3 encoding;

	private string uri;

	/// <summary>
	/// Text after the first '=' of the first TYPE item that has one; FormatName falls back to it
	/// when the format is not a listed value.
	/// </summary>
	private string typeName;

	private TextEncoding format = TextEncoding.Unknown;

	public TextEncoding Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public string Uri
	{
		get
		{
			return uri;
		}
		set
		{
			uri = value;
		}
	}

	public ReadState3 Encoding
	{
		get
		{
			return encoding;
		}
		set
		{
			encoding = value;
		}
	}

	public Photo()
	{
	}

	internal Photo(VCardProperty photo)
	{
		if (photo == null)
		{
			throw new ArgumentNullException("photo");
		}
		// The reference kind picks the storage: any kind other than Inline keeps the encoded text
		// as uri and leaves data null.
		encoding = photo.GetReferenceKind();
		if (photo.GetReferenceKind() != ReadState3.Inline)
		{
			uri = photo.GetEncodedValue();
		}
		else
		{
			data = photo.GetCharset().GetBytes(photo.GetEncodedValue());
		}
		// Without values, typeName stays null and format stays Unknown.
		if (photo.GetValues() == null)
		{
			return;
		}
		foreach (string item in photo.GetValues())
		{
			// The prefix test ignores case, and the loop stops at the first match that has '=';
			// for example, "TYPE=JPEG" has '=' at index 4, giving typeName "JPEG". An item like
			// "TYPE" with no '=' is passed over.
			if (item.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
			{
				int num = item.IndexOf('=');
				if (num >= 0)
				{
					typeName = item.Substring(num + 1);
					break;
				}
			}
		}
		if (string.IsNullOrEmpty(typeName))
		{
			return;
		}
		// Matching is case-insensitive through ToUpperInvariant. An unlisted name leaves format Unknown but
		// keeps typeName.
		switch (typeName.ToUpperInvariant())
		{
		case "GIF":
			format = TextEncoding.Gif;
			break;
		case "CGM":
			format = TextEncoding.Cgm;
			break;
		case "WMF":
			format = TextEncoding.Wmf;
			break;
		case "BMP":
			format = TextEncoding.Bmp;
			break;
		case "MET":
			format = TextEncoding.Met;
			break;
		case "PMB":
			format = TextEncoding.Pmb;
			break;
		case "DIB":
			format = TextEncoding.Dib;
			break;
		case "PICT":
			format = TextEncoding.Pict;
			break;
		case "TIFF":
			format = TextEncoding.Tiff;
			break;
		case "PS":
			format = TextEncoding.Ps;
			break;
		case "PDF":
			format = TextEncoding.Pdf;
			break;
		case "JPEG":
			format = TextEncoding.Jpeg;
			break;
		case "MPEG":
			format = TextEncoding.Mpeg;
			break;
		case "MPEG2":
			format = TextEncoding.Mpeg2;
			break;
		case "AVI":
			format = TextEncoding.Avi;
			break;
		case "QTIME":
			format = TextEncoding.QuickTime;
			break;
		}
	}

	/// <summary>
	/// Maps a format to its TYPE text. A value that is not listed, such as Unknown, returns
	/// typeName, so a TYPE of "PNG" read by the constructor comes back as "PNG", and when no TYPE
	/// was read it returns null.
	/// </summary>
	internal string FormatName(TextEncoding pictureType)
	{
		string result = string.Empty;
		switch (pictureType)
		{
		case TextEncoding.Gif:
			result = "GIF";
			break;
		case TextEncoding.Cgm:
			result = "CGM";
			break;
		case TextEncoding.Wmf:
			result = "WMF";
			break;
		case TextEncoding.Bmp:
			result = "BMP";
			break;
		case TextEncoding.Met:
			result = "MET";
			break;
		case TextEncoding.Pmb:
			result = "PMB";
			break;
		case TextEncoding.Dib:
			result = "DIB";
			break;
		case TextEncoding.Pict:
			result = "PICT";
			break;
		case TextEncoding.Tiff:
			result = "TIFF";
			break;
		case TextEncoding.Ps:
			result = "PS";
			break;
		case TextEncoding.Pdf:
			result = "PDF";
			break;
		case TextEncoding.Jpeg:
			result = "JPEG";
			break;
		case TextEncoding.Mpeg:
			result = "MPEG";
			break;
		case TextEncoding.Mpeg2:
			result = "MPEG2";
			break;
		case TextEncoding.Avi:
			result = "AVI";
			break;
		case TextEncoding.QuickTime:
			result = "QTIME";
			break;
		default:
			result = typeName;
			break;
		}
		return result;
	}

	/// <summary>
	/// The version argument becomes the property name. A null or empty format name adds no TYPE
	/// value; otherwise Jpeg, for example, gives the single value "TYPE=JPEG".
	/// </summary>
	internal VCardProperty ToMimeEntity(string version)
	{
		VCardProperty property = new VCardProperty();
		property.SetName(version);
		string value = FormatName(format);
		if (!string.IsNullOrEmpty(value))
		{
			property.SetValues(new string[1] { $"TYPE={value}" });
		}
		property.SetReferenceKind(encoding);
		if (encoding != ReadState3.Inline)
		{
			property.SetEncodedValue(uri);
		}
		else
		{
			// Inline data is marked Base64, and the bytes go back to text through the property's
			// charset; inline data that is not set is written as empty content.
			property.SetTransferEncoding(RetryPolicy3.Base64);
			property.SetEncodedValue(property.GetCharset().GetString(data ?? new byte[0]));
		}
		return property;
	}
}
