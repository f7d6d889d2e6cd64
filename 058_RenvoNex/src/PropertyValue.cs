/*
 * Holds one tagged property: a 64-bit tag whose low 16 bits select a value type, a kind, an
 * optional label, and a raw byte buffer or, for multi-value string and binary types, a list of
 * values. Constructors and the Create helpers fill the buffer, either by copying bytes or by
 * packing integers and file times into eight bytes through the SetData methods. The Read methods
 * decode that same buffer, and each falls back to a narrower read when the buffer is too short.
 * ToString2 picks a reader by the type in the tag, and the text readers return the comma-joined
 * list instead of decoding bytes whenever the list holds entries.
 */
using System;

internal partial class PropertyValue
{
    /// <summary>
    /// Type codes are matched against the low 16 bits of the tag, not against the kind field.
    /// </summary>
    internal const int Int16Type = 2;
    internal const int Int32Type = 3;
    internal const int ErrorType = 10;
    internal const int BooleanType = 11;
    internal const int ObjectType = 13;
    internal const int Int64Type = 20;
    internal const int AnsiStringType = 30;
    internal const int UnicodeStringType = 31;
    internal const int FileTimeType = 64;
    internal const int GuidType = 72;
    internal const int ReservedTypeFd = 253;
    internal const int ReservedTypeFe = 254;
    internal const int BinaryType = 258;
    /// <summary>
    /// Each MultiValue constant below is its single type plus this flag, for example 31 + 4096 =
    /// 4127 for MultiValueUnicode and 258 + 4096 = 4354 for MultiValueBinary.
    /// </summary>
    internal const int MultiValueFlag = 4096;
    internal const int TimeType = 7;
    internal const int CurrencyType = 6;
    internal const int DoubleType = 5;
    internal const int FloatType = 4;
    internal const int MultiValueGuid = 4168;
    internal const int MultiValueFileTime = 4160;
    internal const int MultiValueInt64 = 4116;
    internal const int MultiValueTime = 4103;
    internal const int MultiValueCurrency = 4102;
    internal const int MultiValueDouble = 4101;
    internal const int MultiValueFloat = 4100;
    internal const int MultiValueInt32 = 4099;
    internal const int MultiValueInt16 = 4098;
    internal const int MultiValueAnsi = 4126;
    internal const int MultiValueUnicode = 4127;
    internal const int MultiValueBinary = 4354;

    /// <summary>
    /// Filled only by the list constructor or through the list returned by Values(); when it holds
    /// entries, ReadString and ReadMultiValueText return its joined text rather than decoding data.
    /// </summary>
    private System.Collections.ArrayList values;
    private long kind;
    private long tag;
    /// <summary>
    /// Raw value bytes; may be null, and may be an array shared with a caller after CreateWithBytes
    /// or SetDataReference.
    /// </summary>
    private byte[] data;
    internal string LabelText;

    internal static long DefaultKind;
    internal static long AltKind;

    /// <summary>
    /// Leaves tag and kind at zero and data null; only the label is set.
    /// </summary>
    protected PropertyValue()
    {
        this.LabelText = "";
    }

    /// <summary>
    /// The source array is copied, so later changes to the caller's array do not reach this value;
    /// a null source leaves data null.
    /// </summary>
    public PropertyValue(string label, long propertyTag, long propertyKind, byte[] source)
    {
        tag = propertyTag;
        kind = propertyKind;
        LabelText = label;

        if (source != null)
        {
            data = new byte[source.Length];
            System.Array.Copy(source, data, source.Length);
        }
    }

    public PropertyValue(long propertyTag, long propertyKind, byte[] source)
        : this("", propertyTag, propertyKind, source)
    {
    }

    /// <summary>
    /// Uses 6 as the kind, which matches DefaultKind as set by the static constructor.
    /// </summary>
    public PropertyValue(long propertyTag, byte[] source)
        : this("", propertyTag, 6L, source)
    {
    }

    /// <summary>
    /// Accepts only tags whose low 16 bits are MultiValueAnsi, MultiValueUnicode or
    /// MultiValueBinary; any other type throws NotSupportedException before any field is set.
    /// </summary>
    public PropertyValue(long propertyTag, System.Collections.IList values)
    {
        if (values == null)
        {
            throw new System.ArgumentNullException("values");
        }
        int type = (int)(propertyTag & 65535);
        switch (type)
        {
            case MultiValueAnsi:
            case MultiValueUnicode:
            case MultiValueBinary:
                {
                    this.values = new System.Collections.ArrayList(values);
                    tag = propertyTag;
                    kind = 6L;
                    LabelText = string.Empty;
                    data = new byte[8];
                    data.Initialize();
                    // The first four bytes hold the item count times four in the machine's byte
                    // order, so three items give 12, which is 0C 00 00 00 on a little-endian
                    // machine, and the other four bytes stay zero. This non-empty buffer also lets
                    // ReadString and ReadMultiValueText pass their empty-data check and reach the
                    // list.
                    System.Array.Copy(System.BitConverter.GetBytes(values.Count * 4), 0, data, 0, 4);
                    break;
                }
            default:
                {
                    throw new System.NotSupportedException("Property kind is not supported by the constructor");
                }
        }
    }

    internal static PropertyValue CreateWithTag(long propertyTag, long value)
    {
        // A null literal binds to the byte[] overload, which is more specific than IList, so the
        // property gets kind 6 and null data before the setter fills it.
        PropertyValue property = new PropertyValue(propertyTag, null);
        property.SetDataFromInt64(value);
        return property;
    }

    internal static PropertyValue CreateWithDataPair(long propertyTag, long first, long second)
    {
        PropertyValue property = new PropertyValue(propertyTag, null);
        property.SetDataFromInt64Pair(first, second);
        return property;
    }

    /// <summary>
    /// Stores the given array itself without copying it.
    /// </summary>
    internal static PropertyValue CreateWithBytes(long propertyTag, byte[] bytes)
    {
        PropertyValue property = new PropertyValue(propertyTag, null);
        property.data = bytes;
        return property;
    }

    internal static PropertyValue CreateWithFileTime(long propertyTag, System.DateTime time)
    {
        PropertyValue property = new PropertyValue(propertyTag, null);
        property.SetDataFromFileTime(time);
        return property;
    }

    public virtual string TagText()
    {
        return ConstantTable.LookupCachedString(tag);
    }

    public virtual string Name()
    {
        return LabelText;
    }

    /// <summary>
    /// For tag 0x0037001F this gives 0x0037, while Id gives 0x001F, which is 31.
    /// </summary>
    public virtual long TagHighWord()
    {
        return (tag & 0xFFFF0000) >> 16;
    }

    public virtual long Tag()
    {
        return tag;
    }

    public virtual int Id()
    {
        return (int)(tag & 65535);
    }

    /// <summary>
    /// Returns the internal array, so changes made by the caller change this value.
    /// </summary>
    public virtual byte[] Data()
    {
        return data;
    }

    internal void ClearData()
    {
        data = null;
    }

    /// <summary>
    /// A null source keeps the current data instead of clearing it.
    /// </summary>
    internal void CopyDataFrom(byte[] source)
    {
        if (source != null)
        {
            data = new byte[source.Length];
            System.Array.Copy(source, data, source.Length);
        }
    }

    /// <summary>
    /// Only the low 32 bits are kept, little-endian in bytes 0 to 3; byte 4 is set to 3 and bytes 5
    /// to 7 stay zero. For 0x01020304 the buffer is 04 03 02 01 03 00 00 00.
    /// </summary>
    internal void SetDataFromInt64(long value)
    {
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(value & 255);
        bytes[1] = (byte)((value & 65280) >> 8);
        bytes[2] = (byte)((value & 16711680) >> 16);
        bytes[3] = (byte)((value & 4278190080L) >> 24);
        bytes[4] = 3;
        this.data = bytes;
    }

    internal void SetTag(long propertyTag)
    {
        this.tag = propertyTag;
    }

    /// <summary>
    /// The first value's low 32 bits go little-endian into bytes 0 to 3 and the second value's low
    /// 32 bits go big-endian into bytes 4 to 7, so a second value of 0x0A0B0C0D gives 0A 0B 0C 0D
    /// there.
    /// </summary>
    internal void SetDataFromInt64Pair(long first, long second)
    {
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(first & 255);
        bytes[1] = (byte)((first & 65280) >> 8);
        bytes[2] = (byte)((first & 16711680) >> 16);
        bytes[3] = (byte)((first & 4278190080L) >> 24);
        bytes[4] = (byte)((second & 4278190080L) >> 24);
        bytes[5] = (byte)((second & 16711680) >> 16);
        bytes[6] = (byte)((second & 65280) >> 8);
        bytes[7] = (byte)(second & 255);
        data = bytes;
    }

    internal void SetDataFromFileTime(System.DateTime time)
    {
        // All eight bytes of the Windows file time are written little-endian, the layout
        // ReadFileTime reads back through ReadInt64.
        long fileTime = time.ToFileTime();
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(fileTime & 255);
        bytes[1] = (byte)((fileTime & 65280) >> 8);
        bytes[2] = (byte)((fileTime & 16711680) >> 16);
        bytes[3] = (byte)((fileTime & 4278190080L) >> 24);
        bytes[4] = (byte)((fileTime & 1095216660480L) >> 32);
        bytes[5] = (byte)((fileTime & 280375465082880L) >> 40);
        bytes[6] = (byte)((fileTime & 71776119061217280L) >> 48);
        // The negative mask covers the top byte; the shift keeps the sign, but the byte cast keeps
        // only the low eight bits, so the stored byte is still bits 56 to 63.
        bytes[7] = (byte)((fileTime & -72057594037927936L) >> 56);
        this.data = bytes;
    }

    internal void SetDataReference(byte[] source)
    {
        this.data = source;
    }

    /// <summary>
    /// Reads bytes 0 to 3 as the low half and bytes 4 to 7 as the high half, each little-endian;
    /// buffers shorter than eight bytes fall back to ReadInt32. Bytes 01 00 00 00 02 00 00 00 give
    /// 0x0000000200000001.
    /// </summary>
    public virtual long ReadInt64()
    {
        if (this.data == null || this.data.Length == 0)
        {
            throw new System.InvalidOperationException("The binary data can not be empty.");
        }

        if (this.data.Length < 8)
        {
            return ReadInt32();
        }

        // Because low is built in a long from bytes, it stays non-negative, so the OR does not
        // spread sign bits into the high half.
        long low = this.data[3];
        long high = this.data[7];

        for (int index = 1; index < 4; index++)
        {
            low = (low << 8) + this.data[3 - index];
            high = (high << 8) + this.data[7 - index];
        }

        return (high << 32 | low);
    }

    /// <summary>
    /// Little-endian over bytes 0 to 3, with any extra bytes ignored; a byte 3 of 0x80 or more
    /// yields a negative result, and buffers of one to three bytes fall back to ReadInt16.
    /// </summary>
    public virtual int ReadInt32()
    {
        if (this.data == null || this.data.Length == 0)
        {
            throw new System.InvalidOperationException("The binary data can not be empty.");
        }

        if (this.data.Length < 4)
        {
            return ReadInt16();
        }

        int result = this.data[3];

        for (int index = 1; index < 4; index++)
        {
            result = (result << 8) + this.data[3 - index];
        }

        return result;
    }

    public virtual short ReadInt16()
    {
        int result;

        if (this.data == null || this.data.Length == 0)
        {
            throw new System.InvalidOperationException("The binary data can not be empty.");
        }

        if (this.data.Length >= 2)
        {
            result = this.data[1];
            result = (result << 8) + this.data[0];
            return (short)result;
        }

        // A single byte is returned as its unsigned value, 0 to 255.
        return this.data[0];
    }

    public virtual bool ReadBoolean()
    {
        if (this.data == null || this.data.Length == 0)
        {
            throw new System.InvalidOperationException("The binary data can not be empty.");
        }

        return this.data[0] != 0;
    }

    public virtual System.DateTime ReadFileTime()
    {
        long fileTime = this.ReadInt64();
        return System.DateTime.FromFileTime(fileTime);
    }

    /// <summary>
    /// Returns null for empty data even when the list holds entries, because that check comes
    /// first.
    /// </summary>
    public virtual string ReadString(int codePage)
    {
        string text;
        System.Text.Encoding encoding = null;

        if (data == null || data.Length <= 0)
        {
            return null;
        }

        // An unknown or unsupported code page leaves encoding null, which the ANSI branch below
        // treats as ASCII.
        try
        {
            encoding = System.Text.Encoding.GetEncoding(codePage);
            // For code page 20866 the encoding is replaced by the one for its WindowsCodePage; if
            // that lookup throws, the first encoding is kept.
            if (codePage == 20866)
            {
                encoding = System.Text.Encoding.GetEncoding(encoding.WindowsCodePage);
            }
        }
        catch (System.ArgumentException)
        {
        }
        catch (System.NotSupportedException)
        {
        }

        if (values != null && values.Count > 0)
        {
            return this.JoinValues();
        }

        switch (this.tag & 65535)
        {
            case AnsiStringType:
            case MultiValueAnsi:
                {
                    if (null == encoding)
                    {
                        text = System.Text.Encoding.ASCII.GetString(data);
                    }
                    else if (encoding == System.Text.Encoding.UTF8)
                    {
                        // When the encoding equals Encoding.UTF8, ANSI bytes are decoded with code
                        // page 1252 instead.
                        text = System.Text.Encoding.GetEncoding(1252).GetString(data);
                    }
                    else
                    {
                        text = encoding.GetString(data);
                    }
                    break;
                }

            case UnicodeStringType:
            case MultiValueUnicode:
                {
                    text = System.Text.Encoding.Unicode.GetString(data);
                    break;
                }

            // Any type other than the string types is decoded as UTF-16.
            default:
                {
                    text = System.Text.Encoding.Unicode.GetString(data);
                    break;
                }
        }

        // Strips every NUL character, whether it is a terminator or padding anywhere in the text.
        return RemoveNullChars(text);
    }

    private static string RemoveNullChars(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return text.Replace("\0", "");
        }

        return text;
    }

    /// <summary>
    /// Unlike ReadString, ANSI data ignores any code page and is decoded as ASCII after passing
    /// through RtfTextConverter.ToRtfEscapedBytes.
    /// </summary>
    public virtual string ReadMultiValueText()
    {
        if (data == null || data.Length <= 0)
        {
            return null;
        }

        string text;
        long type = this.tag & 65535;

        if (values != null && values.Count > 0)
        {
            return this.JoinValues();
        }

        switch (type)
        {
            case MultiValueAnsi:
            case AnsiStringType:
                {
                    text = System.Text.Encoding.ASCII.GetString(RtfTextConverter.ToRtfEscapedBytes(data));
                    break;
                }

            case MultiValueUnicode:
            case UnicodeStringType:
                {
                    text = System.Text.Encoding.Unicode.GetString(data);
                    break;
                }

            default:
                {
                    text = System.Text.Encoding.Unicode.GetString(data);
                    break;
                }
        }

        return RemoveNullChars(text);
    }

    /// <summary>
    /// Joins each entry's ToString with commas and drops the final comma, so entries 1 and 2 give
    /// "1,2" and an empty list gives an empty string.
    /// </summary>
    private string JoinValues()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int index;

        for (index = 0; index < Values().Count; index++)
        {
            builder.AppendFormat("{0},", Values()[index].ToString());
        }

        if (builder.Length > 0)
        {
            return builder.ToString(0, builder.Length - 1);
        }

        return string.Empty;
    }

    /// <summary>
    /// DefaultKind is a writable static field, so the result follows its current value, which is 6
    /// after static initialization.
    /// </summary>
    public virtual bool IsDefaultKind()
    {
        return kind == PropertyValue.DefaultKind;
    }

    /// <summary>
    /// Creates an empty list on the first call, so callers can add entries to a value that was
    /// built without a list.
    /// </summary>
    public System.Collections.IList Values()
    {
        return values ?? (values = new System.Collections.ArrayList());
    }

    /// <summary>
    /// Picks a reader from Id(), the low 16 bits of the tag; 30 and 31 go through
    /// ReadMultiValueText, and both 258 and any unlisted type give hex.
    /// </summary>
    public virtual string ToString2()
    {
        int id = this.Id();

        switch (id)
        {
            case 20:
                {
                    long int64Value = this.ReadInt64();
                    return int64Value.ToString();
                }

            case 2:
                {
                    short int16Value = this.ReadInt16();
                    return int16Value.ToString();
                }

            case 3:
                {
                    // Type 3 is read through ReadInt32, so only bytes 0 to 3 form the result.
                    long int32Value = this.ReadInt32();
                    return int32Value.ToString();
                }

            case 64:
                {
                    System.DateTime timeValue = this.ReadFileTime();
                    return timeValue.ToString();
                }
            case 11:
                {
                    bool booleanValue = this.ReadBoolean();
                    return booleanValue.ToString();
                }

            case 30:
            case 31:
                {
                    return this.ReadMultiValueText();
                }

            case 258:
                return this.ToHexString();

            default:
                return this.ToHexString();
        }
    }

    /// <summary>
    /// Two uppercase hex digits per byte with no separator, so bytes 0A FF give "0AFF"; null data
    /// gives an empty string.
    /// </summary>
    private string ToHexString()
    {
        if (data == null)
        {
            return "";
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (int index = 0; index < data.Length; index++)
        {
            builder.AppendFormat("{0:X2}", data[index]);
        }

        return builder.ToString();
    }

    /// <summary>
    /// Sets DefaultKind to 6 and AltKind to 2 before any instance is made.
    /// </summary>
    static PropertyValue()
    {
        PropertyValue.DefaultKind = 6L;
        PropertyValue.AltKind = 2L;
    }
}
