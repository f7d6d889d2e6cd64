/*
 * Holds a vCard photo value and converts it to and from a ContentLine. The constructor copies the
 * reference kind and keeps non-inline content as text in rawValue, or turns inline content into
 * bytes with the line's character encoding. It then reads the first TYPE parameter into formatText
 * and a PictureFormat. BuildProperty reverses this, writing the TYPE parameter through FormatName
 * and marking inline content as Base64.
 */
using System;

internal sealed class VCardPhoto {
	private byte[] imageBytes;
	private ShapeKind valueKind;
	private string rawValue;
	private string formatText;
	private PictureFormat format = PictureFormat.Unknown;

	public VCardPhoto() {
	}

	/// <summary>
	/// Format is reset to Unknown before the null check, so an absent or unrecognised TYPE leaves
	/// it Unknown.
	/// </summary>
	internal VCardPhoto(ContentLine photo) {
		format = PictureFormat.Unknown;
		if (photo == null) {
			throw new ArgumentNullException("photo");
		}
		valueKind = photo.ReferenceKind;
		if (photo.ReferenceKind != ShapeKind.Inline) {
			rawValue = photo.Content;
		} else {
			imageBytes = photo.CharacterEncoding.GetBytes(photo.Content);
		}
		if (photo.Parameters == null) {
			return;
		}
		string[] parameters = photo.Parameters;
		// Only the first parameter that starts with TYPE, in any case, and contains '=' is used;
		// for TYPE=jpeg, formatText becomes jpeg and the switch below maps it to Jpeg.
		foreach (string parameter in parameters) {
			if (!parameter.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase)) {
				continue;
			}
			int separator = parameter.IndexOf('=');
			if (separator < 0) {
				continue;
			}
			formatText = parameter.Substring(separator + 1);
			break;
		}
		if (string.IsNullOrEmpty(formatText)) {
			return;
		}
		// Unrecognised text such as PNG leaves format Unknown but stays in formatText, which
		// FormatName returns for Unknown so the text can be written back.
		switch (formatText.ToUpperInvariant()) {
		case "GIF":
			format = PictureFormat.Gif;
			break;
		case "CGM":
			format = PictureFormat.Cgm;
			break;
		case "WMF":
			format = PictureFormat.Wmf;
			break;
		case "BMP":
			format = PictureFormat.Bmp;
			break;
		case "MET":
			format = PictureFormat.Met;
			break;
		case "PMB":
			format = PictureFormat.Pmb;
			break;
		case "DIB":
			format = PictureFormat.Dib;
			break;
		case "PICT":
			format = PictureFormat.Pict;
			break;
		case "TIFF":
			format = PictureFormat.Tiff;
			break;
		case "PS":
			format = PictureFormat.Ps;
			break;
		case "PDF":
			format = PictureFormat.Pdf;
			break;
		case "JPEG":
			format = PictureFormat.Jpeg;
			break;
		case "MPEG":
			format = PictureFormat.Mpeg;
			break;
		case "MPEG2":
			format = PictureFormat.Mpeg2;
			break;
		case "AVI":
			format = PictureFormat.Avi;
			break;
		case "QTIME":
			format = PictureFormat.QuickTime;
			break;
		}
	}

	public PictureFormat Format {
		get {
			return format;
		}
		set {
			format = value;
		}
	}

	public byte[] ImageBytes {
		get {
			return imageBytes;
		}
		set {
			imageBytes = value;
		}
	}

	public string RawValue {
		get {
			return rawValue;
		}
		set {
			rawValue = value;
		}
	}

	public ShapeKind ValueKind {
		get {
			return valueKind;
		}
		set {
			valueKind = value;
		}
	}

	/// <summary>
	/// Known formats map to fixed upper-case names; Unknown falls back to the formatText read by
	/// the constructor, which is null for a photo made with the parameterless constructor.
	/// </summary>
	internal string FormatName(PictureFormat pictureFormat) {
		switch (pictureFormat) {
		case PictureFormat.Gif:
			return "GIF";
		case PictureFormat.Cgm:
			return "CGM";
		case PictureFormat.Wmf:
			return "WMF";
		case PictureFormat.Bmp:
			return "BMP";
		case PictureFormat.Met:
			return "MET";
		case PictureFormat.Pmb:
			return "PMB";
		case PictureFormat.Dib:
			return "DIB";
		case PictureFormat.Pict:
			return "PICT";
		case PictureFormat.Tiff:
			return "TIFF";
		case PictureFormat.Ps:
			return "PS";
		case PictureFormat.Pdf:
			return "PDF";
		case PictureFormat.Jpeg:
			return "JPEG";
		case PictureFormat.Mpeg:
			return "MPEG";
		case PictureFormat.Mpeg2:
			return "MPEG2";
		case PictureFormat.Avi:
			return "AVI";
		case PictureFormat.QuickTime:
			return "QTIME";
		default:
			return formatText;
		}
	}

	internal ContentLine BuildProperty(string name) {
		ContentLine line = new ContentLine();
		line.Name = name;
		// When FormatName yields null or empty, no Parameters are set, so the line carries no
		// TYPE.
		string typeParameter = string.Format("TYPE={0}", FormatName(format));
		if (!string.IsNullOrEmpty(FormatName(format))) {
			line.Parameters = new string[] { typeParameter };
		}
		line.ReferenceKind = valueKind;
		// Non-inline values are written back verbatim from rawValue; inline bytes are turned into
		// text with the line's CharacterEncoding, and the line is marked Base64.
		if (valueKind != ShapeKind.Inline) {
			line.Content = rawValue;
		} else {
			// Inline values with no imageBytes are written as empty content.
			line.EncodingKind = ValueEncoding.Base64;
			line.Content = line.CharacterEncoding.GetString(imageBytes ?? new byte[0]);
		}
		return line;
	}
}
