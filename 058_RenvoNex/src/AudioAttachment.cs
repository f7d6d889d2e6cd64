/*
 * Holds one sound value, either inline bytes or a referenced location, and converts between it and
 * a ContentLine. The internal constructor reads the reference kind, the content and the first TYPE
 * parameter into fields, and ToRecord writes them back through FormatName. Known TYPE values map
 * to a DayPattern. Any other value is kept raw in subType, so FormatName can still emit it when
 * the format is None, and an unrecognized type survives a round trip.
 */
using System;
using System.Net.Mail;
using System.Text;

internal sealed class AudioAttachment
{
    #region Field
    private byte[] data;
    private ShapeKind kind;
    private string title;
    private string subType;
    private DayPattern format = DayPattern.None;
    #endregion

    #region Constructor
    /// <summary>
    /// Leaves every field at its default, so format is None, subType is null and ToRecord writes no
    /// TYPE parameter.
    /// </summary>
    public AudioAttachment()
    {
    }
    internal AudioAttachment(ContentLine msg)
    {
        format = DayPattern.None;
        if (msg == null) { throw new ArgumentNullException("sound"); }
        kind = msg.ReferenceKind;
        // Non-inline content is kept as the reference text in title; inline content is turned into
        // bytes with the line's own character encoding.
        if (msg.ReferenceKind != ShapeKind.Inline)
        {
            title = msg.Content;
        }
        else
        {
            data = msg.CharacterEncoding.GetBytes(msg.Content);
        }
        if (msg.Parameters != null)
        {
            string[] parameters = msg.Parameters;
            for (int i = 0; i < parameters.Length; i++)
            {
                string line = parameters[i];
                // Only a parameter starting with TYPE, ignoring case, is considered; one without
                // '=' is skipped and the search goes on.
                if (!line.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase)) continue;
                int index = line.IndexOf('=');
                if (index < 0) continue;
                subType = line.Substring(index + 1);
                if (!string.IsNullOrEmpty(subType))
                {
                    // Matching ignores case, so "TYPE=wave" gives WAVE, while an unmatched value
                    // such as "TYPE=X-AAC" leaves format at None with subType "X-AAC".
                    switch (subType.ToUpper())
                    {
                        case "BASIC":
                            format = DayPattern.BASIC;
                            break;
                        case "WMA":
                            format = DayPattern.WMA;
                            break;
                        case "WAVE":
                            format = DayPattern.WAVE;
                            break;
                        case "PCM":
                            format = DayPattern.PCM;
                            break;
                        case "OGG":
                            format = DayPattern.OGG;
                            break;
                        case "MPEG":
                            format = DayPattern.MPEG;
                            break;
                        case "MP4":
                            format = DayPattern.MP4;
                            break;
                        case "AIFF":
                            format = DayPattern.AIFF;
                            break;
                    }
                }
                // Stops at the first TYPE parameter that has '=', even when its value is empty, so
                // later TYPE parameters are ignored.
                break;
            }
        }
    }
    #endregion
    #region Property

    /// <summary>
    /// Get or set the sound format.
    /// </summary>
    public DayPattern Format
    {
        get { return format; }
        set { format = value; }
    }

    /// <summary>
    /// Get or set the data of object.
    /// </summary>
    public byte[] Payload
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// Get or set the referenced location of the sound.
    /// </summary>
    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public ShapeKind Kind
    {
        get { return kind; }
        set { kind = value; }
    }
    #endregion


    #region Internal Method
    /// <summary>
    /// Uses the subType field as the fallback, so None or any unlisted value returns whatever raw
    /// type was parsed, or null if none was.
    /// </summary>
    internal string FormatName(DayPattern wavSoundType)
    {
        switch(wavSoundType)
        {
            case DayPattern.BASIC:
                return "BASIC";
            case DayPattern.WMA:
                return "WMA";
            case DayPattern.WAVE:
                return "WAVE";
            case DayPattern.PCM:
                return "PCM";
            case DayPattern.OGG:
                return "OGG";
            case DayPattern.MPEG:
                return "MPEG";
            case DayPattern.MP4:
                return "MP4";
            case DayPattern.AIFF:
                return "AIFF";
            default: return subType;
        }      

    }

    /// <summary>
    /// Create a content line from the sound.
    /// </summary>
    /// <returns></returns>
    internal ContentLine ToRecord()

    {
        ContentLine voice = new ContentLine();
        voice.Name = "SOUND";
        string type = FormatName(format);
        // A null or empty type, as from a default-constructed instance, leaves Parameters unset
        // instead of writing an empty TYPE.
        if (!string.IsNullOrEmpty(type))
        {
            voice.Parameters = new string[] { string.Format("TYPE={0}", type) };
        }
        voice.ReferenceKind = kind;
        if (kind != ShapeKind.Inline)
        {
            voice.Content = title;
        }
        else
        {
            // Inline data is marked Base64 and turned back into text with the line's character
            // encoding, the reverse of the constructor's GetBytes step.
            voice.EncodingKind = ValueEncoding.Base64;
            voice.Content = voice.CharacterEncoding.GetString(data);
        }
        return voice;
    }

    #endregion
}
