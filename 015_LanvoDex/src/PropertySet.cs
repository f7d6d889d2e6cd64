/*
 * Reads and writes one property set section: a header with a byte size and an entry count, a table
 * pairing each property id with an offset from the section start, then the typed values those
 * offsets point to. The reading constructor first uses that table to find the code page (id 1) and
 * the name dictionary (id 0), then decodes every other entry with that code page and pairs it with
 * its dictionary name. Serialize works the other way: it leaves room for the table, writes the
 * dictionary, the code page and each property, then seeks back to fill in the size and the table.
 * ReadValue and WriteValue switch on the VarEnum type tag, and all strings go through ReadString
 * and WriteString, which use UTF-16 for code page 1200 and the code page's own encoding otherwise.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Represents an OLE 2.0 Property Set.
/// </summary>
internal class PropertySet
{

    private const short DefaultCodePage = 1252;
    private const short UnicodeCodePage = 1200;
    private const int Alignment = 4;
    private const int DictionaryId = 0;
    private const int CodePageId = 1;

    private const int FirstUserId = 2;

    private const int MaxPropertyId = Int32.MaxValue;
    private const int LocaleId = Int32.MinValue;
    private const int BehaviorId = Int32.MinValue + 3;

    /// <summary>
    /// These three ids are assigned once in the static constructor; Serialize compares formatId
    /// with UserDefinedFormatId to decide whether to write a dictionary.
    /// </summary>
    public static Guid SummaryInformationFormatId;

    public static Guid DocumentSummaryFormatId;

    public static Guid UserDefinedFormatId;
    
    /// <summary>
    /// Every string read or written by this instance uses this code page, and Serialize also stores
    /// it as the id 1 entry.
    /// </summary>
    private readonly int codePage;
    private readonly PropertyList properties;
    private Guid formatId = Guid.Empty;
    private PropertySet(Guid formatId)
    {
        this.formatId = formatId;
        properties = new PropertyList();
    }
    /// <summary>
    /// Zero or negative code pages are rejected here because ReadString, WriteString and
    /// Encoding.GetEncoding depend on this value.
    /// </summary>
    public PropertySet(Guid formatId, int codePage) : this(formatId)
    {
        if (codePage <= 0)
            throw new ArgumentOutOfRangeException("codePage");
        this.codePage = codePage;
    }
    /// <summary>
    /// The reader must be positioned at the start of the section, because every offset in the entry
    /// table is added to this starting position. After construction the reader is left wherever the
    /// last decoded value ended.
    /// </summary>
    public PropertySet(Guid formatId, BinaryReader reader) : this(formatId)
    {
        //store the position
        long start = reader.BaseStream.Position;
        //the size is useless
        reader.ReadInt32();
        int count = reader.ReadInt32();
        var entries = new ArrayList();
        for (int index = 0; index < count; index++)
            entries.Add(new IndexRange(reader));
        // The code page stays 1252 when there is no id 1 entry or when that entry is not a 16-bit
        // integer.
        codePage = 1252;
        //seek to codepage entry
        int codePageOffset = FindOffset(entries, 1);
        if (codePageOffset != -1)
        {
            reader.BaseStream.Position = start + codePageOffset;
            // The code page value is read with code page 0, which only matters for string types; a
            // VT_I2 entry never uses it.
            object codePageValue = ReadValue(reader, 0);
            if (codePageValue is Int16)
            {
                short shortCodePage = (short)codePageValue;
                // The mask turns a negative stored short back into an unsigned code page; for
                // example, 65001 is stored as the short -535, and -535 & 0xFFFF gives 65001 again.
                codePage = shortCodePage & 0xFFFF;
            }
        }
        //build list of entries
        var names = new Hashtable();
        //seek to the dictionary
        int dictionaryOffset = FindOffset(entries, 0);
        if (dictionaryOffset != -1)
        {
            reader.BaseStream.Position = start + dictionaryOffset;
            // The names must be known before the loop below, since each property looks up its name
            // by id.
            ReadDictionary(reader, names, codePage);
        }
        //match up the dictionary entries
        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            IndexRange entry = (IndexRange)entries[entryIndex];
            // Masking clears the top four bits before the reserved-id check; for example, an entry
            // whose Start is Int32.MinValue masks to 0 and is skipped like the dictionary.
            long id = (entry.Start & 0x0FFFFFFFL);
            if (id <= 1)
                continue;
            if (id > int.MaxValue)
                continue;

            reader.BaseStream.Position = start + entry.End;
            // Values of unsupported types come back as null and are dropped, so the list only
            // contains entries that could be decoded.
            object value = ReadValue(reader, codePage);
            if (value == null)
                continue;

            // The lookup uses the unmasked id, and the Hashtable indexer returns null for an id
            // with no dictionary name, so unnamed properties are kept with a null name.
            string name = (string)names[entry.Start];
            properties.Add(new NamedValue(entry.Start, name, value));
        }
    }
    
    public PropertyList Properties { get { return properties; } }
    public Guid FormatId { get { return formatId; } }
    public int CodePage { get { return codePage; } }
    /// <summary>
    /// Returns the offset of the first entry with the given id, or -1 when there is none; the
    /// caller tests for that -1 before seeking.
    /// </summary>
    private static int FindOffset(ArrayList entries, int id)
    {
        int index;
        IndexRange entry;
        for (index = 0; index < entries.Count; index++)
        {
            entry = ((IndexRange)entries[index]);
            if (entry.Start == id)
                return entry.End;
        }
        return -1;
    }
    /// <summary>
    /// A dictionary is written when any property has a name, or always for the user-defined format
    /// id.
    /// </summary>
    public byte[] Serialize()
    {
        bool hasDictionary = false;
        if (properties.HasNames())
            hasDictionary = true;
        if (formatId.Equals(UserDefinedFormatId))
            hasDictionary = true;
        // Reserves 8 bytes for the size and count header plus 8 bytes for each table entry: one
        // per property and one for the code page, which is the extra 8 in the 16. For example, 3
        // properties without a dictionary give 16 + 24 = 40, which equals 8 header bytes plus 4
        // entries of 8 bytes each.
        int offset = 16 + 0x8 * properties.Count();
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        if (hasDictionary)
            offset += 8;

        stream.Position = offset;
        var entries = new ArrayList();
        if (hasDictionary)
        {
            entries.Add(new IndexRange(0, (int)stream.Position));
            WriteDictionary(writer, properties, codePage);
        }
        entries.Add(new IndexRange(1, (int)stream.Position));
        // The code page is stored as a short; values above 32767 wrap to negative and are restored
        // by the mask in the reading constructor.
        WriteValue(writer, (short)codePage, codePage, true);
        for (int propertyIndex = 0; propertyIndex < properties.Count(); propertyIndex++)
        {
            NamedValue property = properties[propertyIndex];
            entries.Add(new IndexRange(property.Id, (int)stream.Position));
            WriteValue(writer, property.Value, codePage, true);
        }
        // The size and table are written last, after seeking back, because the offsets and the
        // total length are only known once every value has been written.
        stream.Position = 0;
        writer.Write((int)stream.Length);
        writer.Write(entries.Count);
        for (var entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            IndexRange entry = (IndexRange)entries[entryIndex];
            entry.Write(writer);
        }
        return stream.ToArray();
    }
    /// <summary>
    /// Fills names with id-to-name pairs until count entries are read or a name fails
    /// CommonHelpers.IsNotEmpty. Because Hashtable.Add throws ArgumentException on a repeated key,
    /// a duplicate id in the dictionary stops the whole read.
    /// </summary>
    private static void ReadDictionary(BinaryReader reader, Hashtable names, int codePage)
    {
        int id;
        int count = reader.ReadInt32();
        for (int index = 0; index < count; index++)
        {
            id = reader.ReadInt32();
            string name = ReadString(reader, codePage);
            if (!CommonHelpers.IsNotEmpty(name))
                break;
            names.Add(id, name);
        }
    }
    private static void WriteDictionary(BinaryWriter writer, PropertyList list, int codePage)
    {
        // The count comes from NamedCount while the loop skips items whose IsNameValid is false,
        // so the count and the written pairs agree only when the two use the same test.
        writer.Write(list.NamedCount());
        int index;
        for (index = 0; index < list.Count(); index++)
        {
            NamedValue item = list[index];
            if (!item.IsNameValid)
                continue;
            writer.Write(item.Id);
            WriteString(writer, item.Name, codePage);
        }
    }
    
    /// <summary>
    /// Reads the 4-byte type tag and then the value in the layout that type uses; any tag not
    /// listed returns null.
    /// </summary>
    private static object ReadValue(BinaryReader reader, int codePage)
    {
        long ticks;
        var type = (VarEnum)reader.ReadInt32();
        switch (type)
        {
            case VarEnum.VT_LPWSTR:
                string text = ReadUnicodeString(reader);
                CommonHelpers.SeekOrExtendStream(reader.BaseStream, 4);
                return text;
            case VarEnum.VT_LPSTR:
                return ReadAnsiString(reader, codePage);
            case VarEnum.VT_I4:
                return reader.ReadInt32();
            case VarEnum.VT_I2:
                return reader.ReadInt16();
            case VarEnum.VT_R8:
                return reader.ReadDouble();
            case VarEnum.VT_BOOL:
                return (reader.ReadInt16() != 0);
            case VarEnum.VT_FILETIME:
                ticks = reader.ReadInt64();
                // Stored times at or below DateTime.MinValue's ticks, including 0, and times above
                // DateTime.MaxValue's ticks all come back as DateTime.MinValue; WriteValue writes
                // 0 for MinValue, so the two round-trip.
                if (ticks <= System.DateTime.MinValue.Ticks)
                    return System.DateTime.MinValue;
                if (ticks > System.DateTime.MaxValue.Ticks)
                    return System.DateTime.MinValue;
                return TimeConverter.ConvertFileTime(ticks, "This value is greater than DateTime.MaxValue.  This is probably because the stored time is corrupt.");
            case VarEnum.VT_BLOB:
                int length = reader.ReadInt32();
                long available = reader.BaseStream.Length - reader.BaseStream.Position;
                // A blob length larger than the bytes left in the stream is cut down to what is
                // left instead of failing.
                if (length > available)
                    length = (int)available;
                byte[] bytes = reader.ReadBytes(length);
                return bytes;
            case VarEnum.VT_UI4:
                return reader.ReadUInt32();
            case VarEnum.VT_VARIANT | VarEnum.VT_VECTOR:
                return ReadVariantVector(reader, codePage);
            case VarEnum.VT_LPSTR | VarEnum.VT_VECTOR:
                // An LPSTR vector is read with the code page's encoding, so code page 1200 is
                // swapped for 1252; otherwise ReadString would read each element as UTF-16.
                return ReadStringVector(reader, codePage != 1200 ? codePage : 1252);
            case VarEnum.VT_LPWSTR | VarEnum.VT_VECTOR:
                return ReadStringVector(reader, codePage);
            default:
                return null;
        }

    }
    private static string[] ReadStringVector(BinaryReader reader, int codePage)
    {
        int count = 0;
        count = reader.ReadInt32();
        // Each element needs at least its 4-byte length prefix, so this check rejects negative or
        // impossibly large counts before the array is allocated.
        if (!HasBytes(reader, count * 4L))
            throw new EndOfStreamException();
        int index;
        string[] strings = new string[count];
        for (index = 0; index < count; index++)
            strings[index] = ReadString(reader, codePage);
        return strings;
    }
    private static object[] ReadVariantVector(BinaryReader reader, int codePage)
    {
        int count = reader.ReadInt32();
        // As with string vectors, every item has at least a 4-byte type tag, so a count the
        // remaining bytes cannot hold is rejected before allocation.
        if (!HasBytes(reader, count * 4L))
            throw new EndOfStreamException();
        object[] items = new object[count];
        for (int index = 0; index < count; index++)
            items[index] = ReadValue(reader, codePage);
        bool valid = true;
        int itemIndex;
        for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
        {
            object item = items[itemIndex];
            // Items must alternate: even positions must be strings and odd positions positive
            // ints. For example, ["Title", 1] passes and ["Title", 0] does not. Any mismatch makes
            // the method return null, so the constructor drops the property. An empty vector
            // passes.
            valid &= (CommonHelpers.IsOdd(itemIndex) ? item is int && (int)item > 0 : item is string);
        }
        if (!valid)
            return null;
        return items;
    }
    /// <summary>
    /// Chooses the type tag from the value's runtime type. A string[] must be tested before
    /// object[], because array covariance makes a string[] also match object[].
    /// </summary>
    private static void WriteValue(BinaryWriter writer, object value, int codePage, bool align)
    {
        if (value is string)
        {
            if (codePage == 1200)
                writer.Write((int)VarEnum.VT_LPWSTR);
            else
                writer.Write((int)VarEnum.VT_LPSTR);
            WriteString(writer, (string)value, codePage);
        }
        else if (value is short)
        {
            writer.Write((int)VarEnum.VT_I2);
            writer.Write((short)value);
        }
        else if (value is int)
        {
            writer.Write((int)VarEnum.VT_I4);
            writer.Write((int)value);
        }
        else if (value is uint)
        {
            writer.Write((int)VarEnum.VT_UI4);
            writer.Write((uint)value);
        }
        else if (value is double)
        {
            writer.Write((int)VarEnum.VT_R8);
            writer.Write((double)value);
        }
        else if (value is bool)
        {
            writer.Write((int)VarEnum.VT_BOOL);
            bool flag = (bool)value;
            // True is written as -1 (all bits set) and false as 0; ReadValue treats any nonzero
            // short as true.
            writer.Write((short)(flag ? -1 : 0));
        }
        else if (value is DateTime)
        {
            writer.Write((int)VarEnum.VT_FILETIME);
            DateTime time = (DateTime)value;
            if (time != DateTime.MinValue)
                writer.Write(TimeConverter.ConvertFileTime(time, ""));
            else
                writer.Write(0L);
        }
        else if (value is byte[])
        {
            writer.Write((int)VarEnum.VT_BLOB);
            byte[] bytes = (byte[])value;
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
        else if (value is string[])
        {
            if (codePage == 1200)
                writer.Write((int)(VarEnum.VT_LPWSTR | VarEnum.VT_VECTOR));
            else
                writer.Write((int)(VarEnum.VT_LPSTR | VarEnum.VT_VECTOR));
            string[] strings = (string[])value;
            writer.Write(strings.Length);
            for (int index = 0; index < strings.Length; index++)
            {
                string text = strings[index];
                WriteString(writer, text, codePage);
            }
        }
        else if (value is object[])
        {
            writer.Write((int)(VarEnum.VT_VARIANT | VarEnum.VT_VECTOR));
            object[] items = (object[])value;
            writer.Write(items.Length);
            for (int index = 0; index < items.Length; index++)
            {
                object item = items[index];
                // Nested items are written without the alignment step, so only the vector as a
                // whole is aligned afterwards.
                WriteValue(writer, item, codePage, false);
            }
        }
        else
            throw new NotSupportedException("Unrecognized type");
        if (align)
            CommonHelpers.SeekOrExtendStream(writer.BaseStream, 4);
    }
    private static string ReadAnsiString(BinaryReader reader, int codePage)
    {
        int length = 0;
        byte[] bytes = null;
        length = reader.ReadInt32();
        // When CanRead reports that the stated length is not available, the string is read as
        // empty rather than throwing.
        if (!CommonHelpers.CanRead(reader, length))
        {
            length = 0;
        }
        bytes = reader.ReadBytes(length);
        var text = Encoding.GetEncoding(codePage).GetString(bytes, 0, length);
        // The stored length includes the terminating null written by WriteAnsiString, so trailing
        // nulls are removed here.
        text = text.TrimEnd('\0');
        return text;
    }
    private static void WriteAnsiString(BinaryWriter writer, string text, int codePage)
    {
        // The terminator is encoded with the text, so the written length counts it; for example,
        // "abc" in code page 1252 is written with length 4.
        text += '\0';
        byte[] bytes = Encoding.GetEncoding(codePage).GetBytes(text);
        writer.Write(bytes.Length);
        writer.Write(bytes);
    }
    private static string ReadUnicodeString(BinaryReader reader)
    {
        // The stored count is in UTF-16 characters including the terminator, so it is doubled to
        // get bytes. Widening to long keeps a huge count from overflowing before HasBytes checks
        // it.
        long byteCount = reader.ReadInt32() * 2L;
        if (!HasBytes(reader, byteCount))
            throw new EndOfStreamException();
        int length = (int)byteCount;
        byte[] bytes = reader.ReadBytes(length);
        // The last two bytes are the null terminator and are not decoded; for example, a count of
        // 3 reads 6 bytes and decodes 4 of them.
        return Encoding.Unicode.GetString(bytes, 0, length - 2);
    }
    private static bool HasBytes(BinaryReader reader, long count)
    {
        Stream stream = reader.BaseStream;
        // A negative count or one larger than the bytes left after the current position is
        // rejected.
        return count >= 0 && count <= stream.Length - stream.Position;
    }
    private static void WriteUnicodeString(BinaryWriter writer, string text)
    {
        // The count includes the terminator written below; for example, "ab" is written as a count
        // of 3 followed by 6 bytes.
        writer.Write(text.Length + 1);
        writer.Write(Encoding.Unicode.GetBytes(text));
        writer.Write((short)0);
    }
    /// <summary>
    /// Only Unicode strings get the 4-byte alignment step after reading; ANSI strings are read
    /// without it.
    /// </summary>
    private static string ReadString(BinaryReader reader, int codePage)
    {
        string text;
        if (codePage == 1200)
        {
            text = ReadUnicodeString(reader);
            CommonHelpers.SeekOrExtendStream(reader.BaseStream, 4);
        }
        else
            text = ReadAnsiString(reader, codePage);
        return text;
    }
    private static void WriteString(BinaryWriter writer, string text, int codePage)
    {
        if (codePage == 1200)
        {
            WriteUnicodeString(writer, text);
            CommonHelpers.SeekOrExtendStream(writer.BaseStream, 4);
        }
        else
            WriteAnsiString(writer, text, codePage);
    }

    /// <summary>
    /// Assigns the format ids before any instance or static member is used.
    /// </summary>
    static PropertySet()
    {
        SummaryInformationFormatId = new Guid("ùGïº¶‡ˆ×íwz «µo");
        DocumentSummaryFormatId = new Guid("ùGïº¶‡ˆ×íwz «µo");
        UserDefinedFormatId = new Guid("×Ö9ž>•êéÇàç®¹Öâ");
    }
}
