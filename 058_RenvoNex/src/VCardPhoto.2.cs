/*
 * Converts a vCard photo property between its parsed content-line form and an editable object, in
 * both directions. The internal constructor reads a ContentLine: it keeps the value as text when
 * the line's ValueLocation is not the default, or as bytes otherwise, and maps the first TYPE
 * parameter to a VCardPhotoType. ToProperty reverses this, using GetFormatName to rebuild the TYPE
 * parameter. The format enum and the raw TYPE text are stored separately, so a format name the
 * switch does not know is still written back out.
 */
using System;
using RenvoNex.Implementation.Parsing.vCard;
using RenvoNex.Implementation.Parsing.Mime;
using System.Text;

internal sealed class VCardPhoto
{
    /// <summary>
    /// Holds the photo bytes, used only while the location is the default value.
    /// </summary>
    private byte[] data;
    private VCardValueLocation location;
    private string value;
    /// <summary>
    /// Raw text after the first '=' of the TYPE parameter, with its original case; it is kept even
    /// when no enum member matches.
    /// </summary>
    private string formatName;
    /// <summary>
    /// Starts at -1 and stays there when no TYPE parameter maps to a listed format.
    /// </summary>
    private VCardPhotoType type = (VCardPhotoType)(-1);

    public VCardPhoto()
    {
    }

    /// <summary>
    /// Reading and writing the value both go through the line's Charset, so GetBytes here and
    /// GetString in ToProperty are meant to be paired.
    /// </summary>
    internal VCardPhoto(ContentLine property)
    {
        this.type = (VCardPhotoType)(-1);
        if (property == null)
        {
            throw new ArgumentNullException("photo");
        }
        this.location = property.ValueLocation;
        // A non-default location keeps the value as text (RawValue); the default location turns it
        // into bytes (Data).
        if (property.ValueLocation != default(VCardValueLocation))
        {
            this.value = property.Value;
        }
        else
        {
            this.data = property.Charset.GetBytes(property.Value);
        }
        string[] parameters = property.Parameters;
        if (parameters == null)
        {
            return;
        }
        // The loop stops at the first parameter that starts with TYPE in any case and contains
        // '='. For example, "type=jpeg" gives formatName "jpeg", which upper-cases to the JPEG
        // case below.
        for (int i = 0; i < parameters.Length; i++)
        {
            string p1 = parameters[i];
            if (p1.StartsWith("TYPE", System.StringComparison.OrdinalIgnoreCase))
            {
                int i2 = p1.IndexOf('=');
                if (i2 >= 0)
                {
                    this.formatName = p1.Substring(i2 + 1);
                    break;
                }
            }
        }
        // Matching is case-insensitive through ToUpperInvariant; a name such as "PNG" has no case,
        // so type stays -1 while formatName keeps "PNG".
        if (!string.IsNullOrEmpty(this.formatName))
        {
            switch (this.formatName.ToUpperInvariant())
            {
                case "GIF":
                    this.type = VCardPhotoType.GIF;
                    break;
                case "CGM":
                    this.type = VCardPhotoType.CGM;
                    break;
                case "WMF":
                    this.type = VCardPhotoType.WMF;
                    break;
                case "BMP":
                    this.type = VCardPhotoType.BMP;
                    break;
                case "MET":
                    this.type = VCardPhotoType.MET;
                    break;
                case "PMB":
                    this.type = VCardPhotoType.PMB;
                    break;
                case "DIB":
                    this.type = VCardPhotoType.DIB;
                    break;
                case "PICT":
                    this.type = VCardPhotoType.PICT;
                    break;
                case "TIFF":
                    this.type = VCardPhotoType.TIFF;
                    break;
                case "PS":
                    this.type = VCardPhotoType.PS;
                    break;
                case "PDF":
                    this.type = VCardPhotoType.PDF;
                    break;
                case "JPEG":
                    this.type = VCardPhotoType.JPEG;
                    break;
                case "MPEG":
                    this.type = VCardPhotoType.MPEG;
                    break;
                case "MPEG2":
                    this.type = VCardPhotoType.MPEG2;
                    break;
                case "AVI":
                    this.type = VCardPhotoType.AVI;
                    break;
                case "QTIME":
                    this.type = VCardPhotoType.QTIME;
                    break;
            }
        }
    }

    /// <summary>
    /// Setting this does not clear formatName, which GetFormatName still returns for any value not
    /// listed.
    /// </summary>
    public VCardPhotoType Format
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    public string RawValue
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    public VCardValueLocation Location
    {
        get
        {
            return this.location;
        }
        set
        {
            this.location = value;
        }
    }

    /// <summary>
    /// Maps each listed enum member to its upper-case TYPE name and ignores the field it is not
    /// given.
    /// </summary>
    internal string GetFormatName(VCardPhotoType photoType)
    {
        VCardPhotoType vph = photoType;
        string st = string.Empty;
        {
            switch (vph)
            {
                // Any value not listed, including the initial -1, returns the parsed formatName
                // instead, which may be null.
                default:
                    st = this.formatName;
                    break;
                case VCardPhotoType.GIF:
                    st = "GIF";
                    break;
                case VCardPhotoType.CGM:
                    st = "CGM";
                    break;
                case VCardPhotoType.WMF:
                    st = "WMF";
                    break;
                case VCardPhotoType.BMP:
                    st = "BMP";
                    break;
                case VCardPhotoType.MET:
                    st = "MET";
                    break;
                case VCardPhotoType.PMB:
                    st = "PMB";
                    break;
                case VCardPhotoType.DIB:
                    st = "DIB";
                    break;
                case VCardPhotoType.PICT:
                    st = "PICT";
                    break;
                case VCardPhotoType.TIFF:
                    st = "TIFF";
                    break;
                case VCardPhotoType.PS:
                    st = "PS";
                    break;
                case VCardPhotoType.PDF:
                    st = "PDF";
                    break;
                case VCardPhotoType.JPEG:
                    st = "JPEG";
                    break;
                case VCardPhotoType.MPEG:
                    st = "MPEG";
                    break;
                case VCardPhotoType.MPEG2:
                    st = "MPEG2";
                    break;
                case VCardPhotoType.AVI:
                    st = "AVI";
                    break;
                case VCardPhotoType.QTIME:
                    st = "QTIME";
                    break;
            }
        }
        return st;
    }

    /// <summary>
    /// Builds a new ContentLine on each call and writes at most one parameter, the TYPE parameter.
    /// </summary>
    internal ContentLine ToProperty(string name)
    {
        ContentLine property = new ContentLine();
        property.Name = name;
        // With no known format and no parsed name, no TYPE parameter is written.
        string text = string.Format("TYPE={0}", (object)this.GetFormatName(this.type));
        if (!string.IsNullOrEmpty(this.GetFormatName(this.type)))
        {
            string[] parameters = new string[1] { text };
            property.Parameters = parameters;
        }
        property.ValueLocation = this.location;
        // Text values go out unchanged, with no transfer encoding set.
        if (this.location != default(VCardValueLocation))
        {
            property.Value = this.value;
            return property;
        }
        // Byte values are marked Base64, and a null Data array is written as an empty string
        // rather than throwing.
        property.TransferEncoding = ContentTransferEncoding.Base64;
        property.Value = property.Charset.GetString(this.data ?? new byte[0]);
        return property;
    }
}
