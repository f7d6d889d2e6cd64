/*
 * Converts between a vCard SOUND property and an in-memory sound description. The internal
 * constructor reads a property: with the default reference kind the encoded value becomes Data
 * bytes through the property's charset, otherwise it is kept as Name, and the first TYPE parameter
 * sets Format. ToPropertyBag goes the other way, writing a TYPE parameter from FormatName and
 * either Name or Data. When it writes Data, the bytes are turned back into text through the
 * charset and the transfer encoding is marked Base64.
 */
using System;

internal sealed class SoundInfo
{
    public SoundInfo()
    {
    }

    internal SoundInfo(VCardProperty property)
    {
        // Format stays Unknown unless a TYPE parameter matches one of the known names below.
        this._soundType = ZoomLevel2.Unknown;

        if (property == null)
        {
            throw new ArgumentNullException("sound");
        }

        // With the default reference kind the encoded value becomes Data and Name stays null; with
        // any other kind it becomes Name and Data stays null.
        this._contentCTE = property.GetReferenceKind();
        if (this._contentCTE != default(ReadState3))
        {
            this._fileName = property.GetEncodedValue();
        }
        else
        {
            this._body = property.GetCharset().GetBytes(property.GetEncodedValue());
        }

        // Without parameters Format remains Unknown and no MIME type text is recorded.
        if (property.GetValues() == null)
        {
            return;
        }

        string[] contentTypes = property.GetValues();
        // Takes the text after the first '=' of the first parameter that starts with TYPE,
        // ignoring case; for example "type=wave" yields "wave". A TYPE parameter without '=' is
        // skipped and the search goes on.
        for (int i = 0; i < contentTypes.Length; i++)
        {
            string str = contentTypes[i];
            if (str.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                int indexAssignPlaceholder = str.IndexOf('=');
                if (indexAssignPlaceholder >= 0)
                {
                    this._soundMimeType = str.Substring(indexAssignPlaceholder + 1);
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(this._soundMimeType))
        {
            return;
        }

        // The text is upper-cased before matching, so "wave" maps to WAVE; an unrecognised name
        // leaves Format Unknown but keeps the raw text for FormatName.
        switch (this._soundMimeType.ToUpper())
        {
            case "BASIC":
                this._soundType = ZoomLevel2.Basic;
                break;
            case "WMA":
                this._soundType = ZoomLevel2.WMA;
                break;
            case "WAVE":
                this._soundType = ZoomLevel2.WAVE;
                break;
            case "PCM":
                this._soundType = ZoomLevel2.PCM;
                break;
            case "OGG":
                this._soundType = ZoomLevel2.OGG;
                break;
            case "MPEG":
                this._soundType = ZoomLevel2.MPEG;
                break;
            case "MP4":
                this._soundType = ZoomLevel2.MP4;
                break;
            case "AIFF":
                this._soundType = ZoomLevel2.AIFF;
                break;
        }
    }

    private byte[] _body;

    private ReadState3 _contentCTE;

    private string _fileName;

    private string _soundMimeType;

    /// <summary>
    /// Instances made with the parameterless constructor also start as Unknown.
    /// </summary>
    private ZoomLevel2 _soundType = ZoomLevel2.Unknown;

    public ZoomLevel2 Format
    {
        get { return this._soundType; }
        set { this._soundType = value; }
    }

    public byte[] Data
    {
        get { return this._body; }
        set { this._body = value; }
    }

    public string Name
    {
        get { return this._fileName; }
        set { this._fileName = value; }
    }

    public ReadState3 Encoding
    {
        get { return this._contentCTE; }
        set { this._contentCTE = value; }
    }

    /// <summary>
    /// Maps a known format to its upper-case name. Any other value, including Unknown, falls back
    /// to the TYPE text read by the constructor, which is null when none was read.
    /// </summary>
    internal string FormatName(ZoomLevel2 type)
    {
        string str;

        switch (type)
        {
            case ZoomLevel2.Basic:
                str = "BASIC";
                break;
            case ZoomLevel2.WAVE:
                str = "WAVE";
                break;
            case ZoomLevel2.PCM:
                str = "PCM";
                break;
            case ZoomLevel2.AIFF:
                str = "AIFF";
                break;
            case ZoomLevel2.MPEG:
                str = "MPEG";
                break;
            case ZoomLevel2.MP4:
                str = "MP4";
                break;
            case ZoomLevel2.OGG:
                str = "OGG";
                break;
            case ZoomLevel2.WMA:
                str = "WMA";
                break;
            default:
                str = this._soundMimeType;
                break;
        }

        return str;
    }

    internal VCardProperty ToPropertyBag()
    {
        var property = new VCardProperty();
        property.SetName("SOUND");

        // The TYPE parameter is left out when FormatName gives null or empty text, for example for
        // an Unknown format on an instance built without a TYPE parameter.
        string attribute = this.FormatName(this._soundType);
        if (!string.IsNullOrEmpty(attribute))
        {
            property.SetValues(new string[] { string.Format("TYPE={0}", attribute) });
        }

        property.SetReferenceKind(this._contentCTE);
        // Mirrors the constructor's branch, so a non-default reference kind writes Name as the
        // value and a default one writes Data.
        if (this._contentCTE != default(ReadState3))
        {
            property.SetEncodedValue(this._fileName);
        }
        else
        {
            property.SetTransferEncoding(RetryPolicy3.Base64);
            property.SetEncodedValue(property.GetCharset().GetString(this._body));
        }

        return property;
    }
}
