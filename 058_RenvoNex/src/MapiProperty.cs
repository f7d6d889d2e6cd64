/*
 * Represents one MAPI property as a long tag, a raw byte buffer and, for multivalue string or
 * binary properties, a list of values. Bits 16 to 31 of the tag hold the property id and its low
 * 16 bits hold the type code, which chooses how the buffer is read. Factory methods and setters
 * pack longs, long pairs and file times into 8-byte buffers. The Read methods unpack the buffer,
 * falling back from 64 to 32 to 16 bits when it is shorter. ToString dispatches on the type code,
 * and string reads prefer the joined value list over the buffer.
 */
using System;
using System.Collections;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal class MapiProperty
{
    // Fields
    internal const int PtShort = 2;
    /// <summary>
    /// Type codes compared against Type(); each Mv constant below is the matching Pt code OR'd with
    /// MvFlag, e.g. MvLong 0x1003 = PtLong 3 | 0x1000.
    /// </summary>
    internal const int PtLong = 3;
    internal const int PtError = 10;
    internal const int PtBoolean = 11;
    internal const int PtObject = 13;
    internal const int PtI8 = 20;
    internal const int PtString8 = 30;
    internal const int PtUnicode = 0x1f;
    internal const int PtSystime = 0x40;
    internal const int PtClsid = 0x48;
    internal const int PtReservedFD = 0xfd;
    internal const int PtReservedFE = 0xfe;
    internal const int PtBinary = 0x102;
    internal const int MvFlag = 0x1000;
    internal const int PtApptime = 7;
    internal const int PtCurrency = 6;
    internal const int PtDouble = 5;
    internal const int PtFloat = 4;
    internal const int MvClsid = 0x1048;
    internal const int MvSystime = 0x1040;
    internal const int MvI8 = 0x1014;
    internal const int MvApptime = 0x1007;
    internal const int MvCurrency = 0x1006;
    internal const int MvDouble = 0x1005;
    internal const int MvFloat = 0x1004;
    internal const int MvLong = 0x1003;
    internal const int MvShort = 0x1002;
    internal const int MvString8 = 0x101e;
    internal const int MvUnicode = 0x101f;
    internal const int MvBinary = 0x1102;
    /// <summary>
    /// Filled only by the IList constructor or lazily by Values(); when it holds items, string
    /// reads return them joined instead of decoding data.
    /// </summary>
    private ArrayList values;
    private long kind;
    private long tag;
    private byte[] data;
    internal string Name;
    /// <summary>
    /// Set to 6 by the static constructor, the same kind the byte-array constructors pass, so
    /// IsDefaultKind is true for those properties.
    /// </summary>
    internal static long DefaultKind;
    internal static long DefaultOrder;

    // Methods
    protected MapiProperty()
    {
        this.Name = "";
    }

    /// <summary>
    /// Copies the caller's array, so later changes to it do not reach this property; null data
    /// leaves the buffer null.
    /// </summary>
    public MapiProperty(string name, long tag, long kind, byte[] data) : this()
    {
        this.tag = tag;
        this.kind = kind;
        this.Name = name;
        if (data != null)
        {
            this.data = new byte[data.Length];
            Array.Copy(data, this.data, data.Length);
        }
    }

    public MapiProperty(long tag, long kind, byte[] data)
             : this("", tag, kind, data)
    {
    }

    /// <summary>
    /// Used by every Create factory as new MapiProperty(tag, null); null binds to this byte[]
    /// overload rather than IList, giving kind 6 and a null buffer.
    /// </summary>
    public MapiProperty(long tag, byte[] data)
             : this("", tag, (long)6, data)
    {
    }

    /// <summary>
    /// Accepts only tags whose low 16 bits are multivalue 8-bit string, Unicode or binary, and
    /// throws NotSupportedException otherwise.
    /// </summary>
    public MapiProperty(long tag, IList values)
    {
        if (values == null)
            throw new ArgumentNullException("values");
        switch ((OutlookPropertyType)(((int)tag) & 0xffff))
        {
            case OutlookPropertyType.PT_MV_STRING8:
            case OutlookPropertyType.PT_MV_UNICODE:
            case OutlookPropertyType.PT_MV_BINARY:
                break;
            default:
                throw new NotSupportedException("Property kind is not supported by the constructor");
        }
        this.values = new ArrayList(values);
        this.tag = tag;
        this.kind = 6;
        this.Name = string.Empty;
        this.data = new byte[8];
        this.data.Initialize();
        // The buffer's first 4 bytes hold values.Count * 4 in BitConverter's machine byte order;
        // e.g. 3 values give 12, which is 0C 00 00 00 on a little-endian machine, and bytes 4 to 7
        // stay zero.
        Array.Copy(BitConverter.GetBytes((values.Count * 4)), 0,
                   this.data, 0, 4);
    }

    internal static MapiProperty CreateFromLong(long tag, long value)
    {
        MapiProperty property = new MapiProperty(tag, null);
        property.SetLongData(value);
        return property;
    }

    internal static MapiProperty CreateFromLongPair(long tag, long first, long second)
    {
        MapiProperty property = new MapiProperty(tag, null);
        property.SetLongPairData(first, second);
        return property;
    }

    /// <summary>
    /// Stores the given array itself, not a copy, unlike SetData.
    /// </summary>
    internal static MapiProperty CreateFromBytes(long tag, byte[] data)
    {
        MapiProperty property = new MapiProperty(tag, null);
        property.data = data;
        return property;
    }

    internal static MapiProperty CreateFromDateTime(long tag, DateTime value)
    {
        MapiProperty property = new MapiProperty(tag, null);
        property.SetDateTime(value);
        return property;
    }

    public virtual string DisplayTag()
    {
        return ConstantTable.LookupCachedString(tag);
    }

    public virtual string Label()
    {
        return Name;
    }

    public virtual long PropertyId()
    {
        // For tag 0x1234001F this gives 0x1234, while Type() gives 0x1F, i.e. PtUnicode.
        return (tag & 0xffff0000) >> 16;
    }

    public virtual long Tag()
    {
        return tag;
    }

    public virtual int Type()
    {
        return (int)(tag & 0xffff);
    }

    public virtual byte[] Data()
    {
        return data;
    }

    internal void ClearData()
    {
        data = null;
    }

    /// <summary>
    /// Copies the array; a null value leaves the current buffer unchanged.
    /// </summary>
    internal void SetData(byte[] value)
    {
        if (value == null || value.Length < 0)
            return;
        this.data = new byte[value.Length];
        Array.Copy(value, this.data, value.Length);
    }

    internal void SetLongData(long value)
    {
        // Bytes 0 to 3 take the low 32 bits least significant first; bits above 32 are dropped and
        // bytes 5 to 7 stay zero.
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(value & 0xff);
        bytes[1] = (byte)((value & 0xff00) >> 8);
        bytes[2] = (byte)((value & 0xff0000) >> 0x10);
        bytes[3] = (byte)((value & 0xff000000) >> 0x18);
        bytes[4] = 3;

        this.data = bytes;
    }

    internal void SetTag(long value)
    {
        tag = value;
    }

    internal void SetLongPairData(long first, long second)
    {
        // first is written least significant byte first, second most significant byte first; e.g.
        // first 0x01020304 and second 0x0A0B0C0D give 04 03 02 01 0A 0B 0C 0D.
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(first & 0xff);
        bytes[1] = (byte)((first & 0xff00) >> 8);
        bytes[2] = (byte)((first & 0xff0000) >> 0x10);
        bytes[3] = (byte)((first & 0xff000000) >> 0x18);
        bytes[4] = (byte)((second & 0xff000000) >> 0x18);
        bytes[5] = (byte)((second & 0xff0000) >> 0x10);
        bytes[6] = (byte)((second & 0xff00) >> 8);
        bytes[7] = (byte)(second & 0xff);
        this.data = bytes;
    }

    internal void SetDateTime(DateTime value)
    {
        // ToFileTime converts to UTC ticks of 100 ns since 1601 and throws for earlier dates; all
        // 8 bytes are stored least significant first, matching ReadInt64.
        long fileTime = value.ToFileTime();
        byte[] bytes = new byte[8];
        bytes[0] = (byte)(fileTime & 0xff);
        bytes[1] = (byte)((fileTime & 0xff00) >> 8);
        bytes[2] = (byte)((fileTime & 0xff0000) >> 0x10);
        bytes[3] = (byte)((fileTime & 0xff000000) >> 0x18);
        bytes[4] = (byte)((fileTime & ((((long)255) << 0x20))) >> 0x20);
        bytes[5] = (byte)((fileTime & ((((long)65280) << 0x20))) >> 40);
        bytes[6] = (byte)((fileTime & ((((long)16711680) << 0x20))) >> 0x30);
        bytes[7] = (byte)((fileTime & (unchecked((long)0xff00000000000000))) >> 0x38);
        this.data = bytes;
    }

    /// <summary>
    /// Shares the caller's array rather than copying it.
    /// </summary>
    internal void SetRawData(byte[] value)
    {
        data = value;
    }

    public virtual long ReadInt64()
    {
        if (data == null || data.Length == 0)
            throw new InvalidOperationException("The binary data can not be empty.");
        if (data.Length < 8)
            return this.ReadInt32();
        // Builds each 4-byte half least significant byte first; e.g. 01 00 00 00 02 00 00 00 gives
        // low 1, high 2, result 0x200000001.
        long low = data[3];
        long high = data[7];
        for (int i = 1; i < 4; i++)
        {
            low = (low << 8) + data[3 - i];
            high = (high << 8) + data[7 - i];
        }
        return (high << 0x20) | low;
    }

    /// <summary>
    /// Reads bytes 0 to 3 least significant first, so longer buffers have their extra bytes
    /// ignored; shorter ones drop to ReadInt16.
    /// </summary>
    public virtual int ReadInt32()
    {
        if (data == null || data.Length == 0)
            throw new InvalidOperationException("The binary data can not be empty.");
        if (data.Length < 4)
            return this.ReadInt16();
        int value = data[3];
        for (int i = 1; i < 4; i++)
            value = (value << 8) + data[3 - i];
        return value;
    }

    public virtual short ReadInt16()
    {
        if (data == null || data.Length == 0)
            throw new InvalidOperationException("The binary data can not be empty.");
        // Two or more bytes read bytes 0 and 1 least significant first; a single byte is returned
        // as 0 to 255.
        if (data.Length >= 2)
        {
            int value = data[1];
            value = (value << 8) + data[0];
            return (short)value;
        }
        return data[0];
    }

    public virtual bool ReadBoolean()
    {
        if (data == null || data.Length == 0)
            throw new InvalidOperationException("The binary data can not be empty.");
        return data[0] != 0;
    }

    public virtual DateTime ReadDateTime()
    {
        // Buffers shorter than 8 bytes go through the 32- or 16-bit fallback, and FromFileTime
        // returns local time.
        long fileTime = this.ReadInt64();
        return DateTime.FromFileTime(fileTime);
    }

    public virtual string ReadString(int codePage)
    {
        if (this.data == null || this.data.Length <= 0)
            return null;
        Encoding encoding1 = null;
        try
        {
            // An unknown or unsupported code page leaves encoding1 null, which makes 8-bit strings
            // decode as ASCII below.
            encoding1 = Encoding.GetEncoding(codePage);
            // Code page 20866 is swapped for the encoding of its WindowsCodePage.
            if (codePage == 20866)
                encoding1 = Encoding.GetEncoding(encoding1.WindowsCodePage);
        }
        catch (ArgumentException)
        {
        }
        catch (NotSupportedException)
        {
        }
        // Checked only after the buffer test, so a property with values but a null buffer still
        // returns null.
        if (this.values != null && this.values.Count > 0)
            return this.JoinValues();
        string text1;
        long valueType = this.tag & 0xffff;
        if (valueType == PtString8 || valueType == MvString8)
        {
            if (encoding1 == null)
            {
                text1 = Encoding.ASCII.GetString(this.data);
            }
            else
            {
                // A UTF-8 code page is not used for 8-bit strings; code page 1252 decodes them
                // instead.
                if (encoding1 == Encoding.UTF8)
                    encoding1 = Encoding.GetEncoding(1252);
                text1 = encoding1.GetString(this.data);
            }
        }
        else
        {
            // Every type other than the two 8-bit string codes is decoded as UTF-16 little-endian.
            text1 = Encoding.Unicode.GetString(this.data);
        }
        return StripNulls(text1);
    }

    private static string StripNulls(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return text.Replace("\0", "");
        }
        return text;
    }

    /// <summary>
    /// Unlike ReadString it takes no code page; 8-bit strings pass through
    /// TextCodec.EncodeRtfBinary and are then read as ASCII.
    /// </summary>
    public virtual string ReadStringValue()
    {
        if (this.data == null || this.data.Length <= 0)
            return null;
        long valueType = this.tag & 0xffff;
        if (this.values != null && this.values.Count > 0)
            return this.JoinValues();
        string text1;
        if (valueType == PtString8 || valueType == MvString8)
            text1 = Encoding.ASCII.GetString(TextCodec.EncodeRtfBinary(this.data));
        else
            text1 = Encoding.Unicode.GetString(this.data);
        return StripNulls(text1);
    }

    private string JoinValues()
    {
        StringBuilder builder = new StringBuilder();
        // Each value's ToString is followed by a comma and the last comma is cut, so values a and
        // b give "a,b".
        for (int i = 0; i < this.Values().Count; i++)
            builder.AppendFormat("{0},", this.Values()[i].ToString());
        if (builder.Length > 0)
            return builder.ToString(0, builder.Length - 1);
        return string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsDefaultKind()
    {
        return this.kind == DefaultKind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IList Values()
    {
        // Creating an empty list here does not change string reads, which join only when Count is
        // above zero.
        return this.values ?? (this.values = new ArrayList());
    }

    public virtual string ToString3()
    {
        // Empty or null buffers make the numeric, boolean and date branches throw
        // InvalidOperationException from the readers.
        int type = this.Type();
        switch (type)
        {
            case PtShort:
                return this.ReadInt16().ToString();
            case PtLong:
                // A PtLong value is read through ReadInt32, so only bytes 0 to 3 count and byte 4
                // set by SetLongData is ignored.
                return this.ReadInt32().ToString();
            case PtBoolean:
                return this.ReadBoolean().ToString();
            case PtI8:
                return this.ReadInt64().ToString();
            case PtString8:
            case PtUnicode:
                return this.ReadStringValue();
            case PtSystime:
                return this.ReadDateTime().ToString();
            default:
                // Types not listed, binary among them, fall through to the hex dump.
                return this.ToHexString();
        }
    }

    public override string ToString()
    {
        return this.ToString3();
    }

    private string ToHexString()
    {
        if (this.data == null)
            return "";
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < this.data.Length; i++)
            builder.AppendFormat("{0:X2}", this.data[i]);
        return builder.ToString();
    }

    static MapiProperty()
    {
        DefaultKind = 6;
        DefaultOrder = 2;
    }
}
