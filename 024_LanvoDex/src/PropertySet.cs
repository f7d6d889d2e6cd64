/*
 * Reads and writes a binary property set: a header with the total size and an entry count,
 * followed by a table of (id, offset) pairs, followed by typed values. Offsets are measured from
 * where the set starts. The reading constructor works in three steps. It loads the offset table,
 * then reads the code page (id 1), then reads the optional name dictionary (id 0). It then decodes
 * every entry with id 2 or above into a NamedItem. Serialize reverses this order: it writes the
 * values first at a reserved offset, then goes back and fills in the header and offset table.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

internal class PropertySet
{
    private const short DefaultCodePage = 1252;
    private const short UnicodeCodePage = 1200;
    private const int Alignment = 4;
    private const int DictionaryId = 0;
    private const int CodePageId = 1;
    private const int FirstUserId = 2;
    private const int MaxId = 2147483647;
    private const int LocaleId = -2147483648;
    private const int BehaviorId = -2147483645;
    public static Guid FirstKnownGuid;
    public static Guid SecondKnownGuid;
    public static Guid SentinelGuid;
    private readonly int codePage;
    /// <summary>
    /// Holds only user properties; the dictionary and code page entries are rebuilt from this
    /// collection and codePage on Serialize.
    /// </summary>
    private readonly ItemCollection properties;
    private Guid identifier = Guid.Empty;

    private PropertySet(Guid identifier)
    {
        this.identifier = identifier;
        this.properties = new ItemCollection();
    }

    public PropertySet(Guid identifier, int codePage)
        : this(identifier)
    {
        // Zero or negative code pages are rejected, because every string read or written later
        // passes this value to Encoding.GetEncoding or compares it with 1200.
        if (codePage <= 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("누뽑쁦덨菪뜬蘮鄰젲Կἴ򔺸", 1));
        }

        this.codePage = codePage;
    }

    public PropertySet(Guid identifier, BinaryReader reader)
        : this(identifier)
    {
        // Every offset in the entry table is relative to this position, so each later seek adds it
        // back.
        long start = reader.BaseStream.Position;
        // The leading size field is read only to move past it.
        reader.ReadInt32();
        int count = reader.ReadInt32();
        ArrayList entries = new ArrayList();
        for (int i = 0; i < count; i++)
        {
            entries.Add(new IntPair(reader));
        }

        // Stays 1252 when no code page entry exists or its value is not a 16-bit integer.
        this.codePage = DefaultCodePage;
        int codePageOffset = FindOffset(entries, CodePageId);
        if (codePageOffset != -1)
        {
            reader.BaseStream.Position = start + codePageOffset;
            // The code page argument is 0 because this entry is expected to be a 16-bit integer,
            // which is decoded without any encoding.
            object codePageValue = ReadValue(reader, 0);
            if (codePageValue is short)
            {
                // The mask reads the stored short as unsigned. For example, 65001 is stored as the
                // short -535, and -535 & 65535 gives back 65001.
                this.codePage = (short)codePageValue & 65535;
            }
        }

        Hashtable names = new Hashtable();
        int dictionaryOffset = FindOffset(entries, DictionaryId);
        if (dictionaryOffset != -1)
        {
            reader.BaseStream.Position = start + dictionaryOffset;
            // The dictionary must be read after the code page is known, because its names are
            // encoded with it.
            ReadDictionary(reader, names, this.codePage);
        }

        for (int j = 0; j < entries.Count; j++)
        {
            IntPair entry = (IntPair)entries[j];
            // Masking the high bits off the id lets the dictionary (0) and code page (1) entries
            // be recognised and skipped here.
            long id = entry.Start & 268435455L;
            if (id < FirstUserId)
            {
                continue;
            }

            reader.BaseStream.Position = start + entry.Offset;
            // Unknown types and rejected variant arrays come back as null and are dropped rather
            // than stored.
            object value = ReadValue(reader, this.codePage);
            if (value != null)
            {
                string text = (string)names[entry.Start];
                this.properties.Add(new NamedItem(entry.Start, text, value));
            }
        }
    }

    public ItemCollection Properties
    {
        get
        {
            return this.properties;
        }
    }

    public Guid Identifier
    {
        get
        {
            return this.identifier;
        }
    }

    public int CodePage
    {
        get
        {
            return this.codePage;
        }
    }

    /// <summary>
    /// Returns the offset of the first entry whose id equals the one given, or -1 when no entry has
    /// that id.
    /// </summary>
    private static int FindOffset(ArrayList entries, int id)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            IntPair entry = (IntPair)entries[i];
            if (entry.Start == id)
            {
                return entry.Offset;
            }
        }

        return -1;
    }

    public byte[] Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
        // The 16 covers the size and count fields plus the code page entry, with 8 more bytes per
        // property entry. For example, 3 properties plus a dictionary need 8 + 5 * 8 = 48 header
        // bytes.
        int headerSize = 16 + 8 * this.properties.Count;
        bool writeDictionary = this.properties.AnyPending || this.identifier.Equals(SentinelGuid);
        if (writeDictionary)
        {
            headerSize += 8;
        }

        // Values are written starting after the reserved header, so each offset is simply the
        // stream position at the moment that value is written.
        memoryStream.Position = headerSize;
        ArrayList entries = new ArrayList();
        if (writeDictionary)
        {
            entries.Add(new IntPair(DictionaryId, (int)memoryStream.Position));
            WriteDictionary(binaryWriter, this.properties, this.codePage);
        }

        entries.Add(new IntPair(CodePageId, (int)memoryStream.Position));
        WriteValue(binaryWriter, (short)this.codePage, this.codePage, true);
        for (int i = 0; i < this.properties.Count; i++)
        {
            NamedItem item = this.properties[i];
            entries.Add(new IntPair(item.Id, (int)memoryStream.Position));
            WriteValue(binaryWriter, item.Value, this.codePage, true);
        }

        // The header is written last, once the full length and all offsets are known.
        memoryStream.Position = 0L;
        binaryWriter.Write((int)memoryStream.Length);
        binaryWriter.Write(entries.Count);
        for (int j = 0; j < entries.Count; j++)
        {
            IntPair entry = (IntPair)entries[j];
            entry.Write(binaryWriter);
        }

        return memoryStream.ToArray();
    }

    /// <summary>
    /// Fills names with id-to-name pairs, stopping at the first entry whose name has no text, even
    /// if the count promised more.
    /// </summary>
    private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            int key = reader.ReadInt32();
            string text = ReadString(reader, codePage);
            if (GeneralUtils.HasText(text))
            {
                names.Add(key, text);
                continue;
            }

            break;
        }
    }

    /// <summary>
    /// Writes the count from CountPending, then an id and an encoded name only for items that have
    /// a name.
    /// </summary>
    private static void WriteDictionary(BinaryWriter writer, ItemCollection items, int codePage)
    {
        writer.Write(items.CountPending());
        for (int i = 0; i < items.Count; i++)
        {
            NamedItem item = items[i];
            if (!item.HasName())
            {
                continue;
            }

            writer.Write(item.Id);
            WriteString(writer, item.Name, codePage);
        }
    }

    /// <summary>
    /// Reads a 32-bit type tag and then decodes the value that follows it. Tags it does not handle
    /// return null.
    /// </summary>
    private static object ReadValue(BinaryReader reader, int codePage)
    {
        switch ((VarEnum)reader.ReadInt32())
        {
            case VarEnum.VT_LPSTR:
                return ReadAnsiString(reader, codePage);
            case VarEnum.VT_LPWSTR:
            {
                string result = ReadUnicodeString(reader);
                // Wide strings are padded to a 4-byte boundary, so the reader skips the padding to
                // stay in step with the next value.
                GeneralUtils.AlignStreamPosition(reader.BaseStream, Alignment);
                return result;
            }

            case VarEnum.VT_I2:
                return reader.ReadInt16();
            case VarEnum.VT_I4:
                return reader.ReadInt32();
            case VarEnum.VT_R4:
                return null;
            case VarEnum.VT_R8:
                return reader.ReadDouble();
            case VarEnum.VT_FILETIME:
            {
                long ticks = reader.ReadInt64();
                // Tick counts at or below DateTime.MinValue's ticks, or above DateTime.MaxValue's
                // ticks, become DateTime.MinValue. This matches WriteValue, which writes MinValue
                // as 0.
                if (ticks <= DateTime.MinValue.Ticks)
                {
                    return DateTime.MinValue;
                }

                if (ticks <= DateTime.MaxValue.Ticks)
                {
                    return DateTimeConverter.Convert(ticks, PdfNamedAction.b("", 11));
                }

                return DateTime.MinValue;
            }

            case VarEnum.VT_BLOB:
            {
                int count = reader.ReadInt32();
                // A negative length, or one larger than the bytes that remain, yields an empty
                // array instead of a short read.
                if (count < 0 || !GeneralUtils.CanRead(reader, count))
                {
                    count = 0;
                }

                return reader.ReadBytes(count);
            }

            case VarEnum.VT_BOOL:
                return reader.ReadInt16() != 0;
            case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
                // Under the Unicode code page, this tag's strings are read with 1252 instead, so
                // that ReadString takes the single-byte path rather than the wide one.
                return ReadStringArray(reader, codePage != UnicodeCodePage ? codePage : DefaultCodePage);
            case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
                return ReadStringArray(reader, codePage);
            case VarEnum.VT_VECTOR | VarEnum.VT_VARIANT:
                return ReadVariantArray(reader, codePage);
            case VarEnum.VT_UI4:
                return reader.ReadUInt32();
        }

        return null;
    }

    /// <summary>
    /// Reads a count, then that many strings in the given code page. A count that is negative or
    /// larger than the bytes left gives an empty array.
    /// </summary>
    private static string[] ReadStringArray(BinaryReader reader, int codePage)
    {
        int num = reader.ReadInt32();
        if (num < 0 || !GeneralUtils.CanRead(reader, num))
        {
            num = 0;
        }

        string[] array = new string[num];
        for (int i = 0; i < num; i++)
        {
            array[i] = ReadString(reader, codePage);
        }

        return array;
    }

    /// <summary>
    /// Reads a count of nested typed values, then accepts the array only if it alternates between
    /// strings at even positions and positive ints at odd positions. For example, {"Title", 2}
    /// passes, while {2, "Title"} returns null. An empty array passes.
    /// </summary>
    private static object[] ReadVariantArray(BinaryReader reader, int codePage)
    {
        int num = reader.ReadInt32();
        if (num < 0 || !GeneralUtils.CanRead(reader, num))
        {
            num = 0;
        }

        object[] array = new object[num];
        int i;
        for (i = 0; i < num; i++)
        {
            array[i] = ReadValue(reader, codePage);
        }

        bool flag;
        for (flag = true, i = 0; i < array.Length; i++)
        {
            object obj = array[i];
            flag &= GeneralUtils.IsOdd((long)i) ? obj is int && (int)obj > 0 : obj is string;
        }

        if (flag)
        {
            return array;
        }

        return null;
    }

    /// <summary>
    /// Writes the type tag matching the value's runtime type, then the value itself. These tags are
    /// the same VarEnum codes that ReadValue switches on. Any other type throws
    /// NotSupportedException.
    /// </summary>
    private static void WriteValue(BinaryWriter writer, object value, int codePage, bool align)
    {
        if (value is string)
        {
            // Strings take tag 31 (wide) under code page 1200 and tag 30 otherwise, so the reader
            // picks the same decoding.
            writer.Write(codePage != UnicodeCodePage ? 30 : 31);
            WriteString(writer, (string)value, codePage);
        }
        else if (value is short)
        {
            writer.Write(2);
            writer.Write((short)value);
        }
        else if (value is int)
        {
            writer.Write(3);
            writer.Write((int)value);
        }
        else if (value is uint)
        {
            writer.Write(19);
            writer.Write((uint)value);
        }
        else if (value is double)
        {
            writer.Write(5);
            writer.Write((double)value);
        }
        else if (value is bool)
        {
            writer.Write(11);
            // True is written as the 16-bit value -1 and false as 0. ReadValue treats any nonzero
            // value as true.
            writer.Write((bool)value ? ((short)(-1)) : ((short)0));
        }
        else if (value is DateTime)
        {
            writer.Write(64);
            DateTime dateTime = (DateTime)value;
            if (dateTime != DateTime.MinValue)
            {
                writer.Write(DateTimeConverter.Convert(dateTime, PdfNamedAction.b("", 7)));
            }
            else
            {
                writer.Write(0L);
            }
        }
        else if (value is byte[])
        {
            writer.Write(65);
            byte[] bytes = (byte[])value;
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
        else if (value is string[])
        {
            writer.Write(codePage != UnicodeCodePage ? 4126 : 4127);
            string[] strings = (string[])value;
            writer.Write(strings.Length);
            foreach (string text in strings)
            {
                WriteString(writer, text, codePage);
            }
        }
        else if (value is object[])
        {
            writer.Write(4108);
            object[] objects = (object[])value;
            writer.Write(objects.Length);
            foreach (object item in objects)
            {
                // Items inside a variant array are not padded individually; only the whole
                // top-level value is aligned.
                WriteValue(writer, item, codePage, false);
            }
        }
        else
        {
            throw new NotSupportedException(PdfNamedAction.b("", 7));
        }

        if (align)
        {
            GeneralUtils.AlignStreamPosition(writer.BaseStream, Alignment);
        }
    }

    /// <summary>
    /// The length is in bytes and includes the terminator. Trailing NUL characters are trimmed
    /// after decoding. A bad length yields an empty string.
    /// </summary>
    private static string ReadAnsiString(BinaryReader reader, int codePage)
    {
        int count = reader.ReadInt32();
        if (count < 0 || !GeneralUtils.CanRead(reader, count))
        {
            count = 0;
        }

        byte[] bytes = reader.ReadBytes(count);
        string @string = Encoding.GetEncoding(codePage).GetString(bytes, 0, count);
        return @string.TrimEnd('\0');
    }

    private static void WriteAnsiString(BinaryWriter writer, string text, int codePage)
    {
        // The terminator is added before encoding, so the length written counts it.
        text += '\0';
        byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
        writer.Write(bytes.Length);
        writer.Write(bytes);
    }

    /// <summary>
    /// The count is in characters, including the terminator. For example, a count of 6 reads 12
    /// bytes and decodes the first 10 into 5 characters. Zero, overflowing or unreadable counts
    /// return an empty string without reading further.
    /// </summary>
    private static string ReadUnicodeString(BinaryReader reader)
    {
        int count = reader.ReadInt32();
        if (count <= 0 || count > int.MaxValue / 2 || !GeneralUtils.CanRead(reader, count * 2))
        {
            return string.Empty;
        }

        int num = count * 2;
        byte[] bytes = reader.ReadBytes(num);
        return Encoding.Unicode.GetString(bytes, 0, num - 2);
    }

    private static void WriteUnicodeString(BinaryWriter writer, string text)
    {
        // The character count written includes the terminator appended after the text bytes.
        writer.Write(text.Length + 1);
        writer.Write(Encoding.Unicode.GetBytes(text));
        writer.Write((short)0);
    }

    /// <summary>
    /// Code page 1200 selects wide strings followed by 4-byte alignment; any other code page
    /// selects single-byte strings in that encoding.
    /// </summary>
    private static string ReadString(BinaryReader reader, int codePage)
    {
        if (codePage == UnicodeCodePage)
        {
            string result = ReadUnicodeString(reader);
            GeneralUtils.AlignStreamPosition(reader.BaseStream, Alignment);
            return result;
        }

        return ReadAnsiString(reader, codePage);
    }

    private static void WriteString(BinaryWriter writer, string text, int codePage)
    {
        if (codePage == UnicodeCodePage)
        {
            WriteUnicodeString(writer, text);
            GeneralUtils.AlignStreamPosition(writer.BaseStream, Alignment);
            return;
        }

        WriteAnsiString(writer, text, codePage);
    }

    static PropertySet()
    {
        FirstKnownGuid = new Guid(PdfNamedAction.b("", 8));
        SecondKnownGuid = new Guid(PdfNamedAction.b("", 8));
        SentinelGuid = new Guid(PdfNamedAction.b("", 8));
    }
}
