/// <summary>
/// Reads and writes one section of a property set, in which a header of id/offset pairs points to
/// typed values stored after it, with offsets counted from the section start. The reading
/// constructor first takes the code page from id 1 and the name dictionary from id 0. It then
/// decodes each entry whose masked id is 2 or more through ReadValue and stores it as a
/// TaggedValue, with its dictionary name if there is one. Serialize reserves room for the header,
/// writes the dictionary, the code page and each property through WriteValue while noting their
/// positions, then seeks back to fill in the header. String reading and writing use UTF-16 when the
/// section's code page is 1200 and that code page's encoding otherwise.
/// </summary>
class PropertySection
{
    private const short DefaultCodePage = 1252;
    private const short UnicodeCodePage = 1200;
    private const int PaddingSize = 4;
    private const int DictionaryId = 0;
    private const int CodePageId = 1;
    private const int FirstPropertyId = 2;
    private const int MaxPropertyId = 2147483647;
    private const int LocaleId = -2147483648;
    private const int BehaviorId = -2147483645;
    public static System.Guid SummaryInformationFormatId;
    public static System.Guid DocumentSummaryInformationFormatId;
    public static System.Guid UserDefinedFormatId;
    /// <summary>
    /// Code page used for every string in the section; it is set once by either public constructor
    /// and written back by Serialize as the id 1 entry.
    /// </summary>
    private readonly int codePage;
    private readonly ResourceCollection properties;
    private System.Guid formatId = System.Guid.Empty;

    /// <summary>
    /// Shared by both public constructors so that each starts with an empty collection and the
    /// given format id.
    /// </summary>
    private PropertySection(System.Guid formatId)
    {
        this.formatId = formatId;
        properties = new ResourceCollection();
    }

    public PropertySection(System.Guid formatId, int codePage)
        : this(formatId)
    {
        int num = 16;
        // A zero or negative code page is rejected with ArgumentOutOfRangeException before it is
        // stored.
        if (codePage <= 0) {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("\ufabd\u99d9\ufe6c\u7d5d\u262d\u38ff\uc54f\u0967\u113c\u009a\ua1f5\udd64\ued9c\ua7db\uc385\u5ecf\u2060\u70ed\ufb05\uff5f\u3743\te03\ufea6\u4b6d\u5d2e\u3dc5\u7795\uab64\u631c\u1bd0\ucda5\u5779\ua002\u6ffc\u8ace\uc575\ucba9\ud995\u2eef\u92d2\ue520\u3902\u255d\u52d9\u0bb2\u1cf4\u3370\u9c3b\u9e01\uf3e2\u9319\uf18a\u52c8\ud2d5\ucdee\u7567\u2e6f\udd3a\u12d9\u2a72\ub88c\u6e16\ua1bb\u2712\ud49c\u76fb\u1cdd\u64e0\ub6e4\u16d5\u37ee\ub3ac\u9ab3\u3307\u82d6\ua5a0\u4747\uad99\u3ae2\u0073\u8437\u0fd4\u663b\ue862\u0d3c\u667b\u593f\ufad9\uc0a6\u71b7\ue3b7\u190c\ud3b6\u2323\u69ee\u4a14\u7dec\u8304", num));
        }
        this.codePage = codePage;
    }

    public PropertySection(System.Guid formatId, System.IO.BinaryReader reader)
        : this(formatId)
    {
        // Header offsets are relative to this position, so the reader must stand at the section's
        // start when this constructor runs.
        long position = reader.BaseStream.Position;
        // The leading int is the section size that Serialize writes; reading skips it because
        // every value is reached by its offset.
        reader.ReadInt32();
        int count = reader.ReadInt32();
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        for (int i = 0; i < count; i++) {
            entries.Add(new IntPair(reader));
        }
        // 1252 stays in effect when there is no id 1 entry or that entry does not hold a 16-bit
        // value.
        codePage = 1252;
        int codePageOffset = FindOffset(entries, 1);
        if (codePageOffset != -1) {
            reader.BaseStream.Position = position + codePageOffset;
            object value = ReadValue(reader, 0);
            if (value is short) {
                // The code page is stored as a signed short, so the mask restores values above
                // 32767: 65001 is stored as -535, and -535 & 65535 gives 65001 again.
                codePage = (short)value & 65535;
            }
        }
        System.Collections.Hashtable names = new System.Collections.Hashtable();
        int dictionaryOffset = FindOffset(entries, 0);
        if (dictionaryOffset != -1) {
            // The dictionary is read after the code page because its names are decoded with that
            // code page.
            reader.BaseStream.Position = position + dictionaryOffset;
            ReadDictionary(reader, names, codePage);
        }
        for (int i = 0; i < entries.Count; i++) {
            IntPair entry = (IntPair)entries[i];
            // Only the low 28 bits are compared, so an id such as 0x80000000 masks to 0 and is
            // skipped together with the dictionary (0) and code page (1) entries.
            long id = entry.First & 268435455L;
            if (id < 2L) {
                continue;
            }
            reader.BaseStream.Position = position + entry.Second;
            object value = ReadValue(reader, codePage);
            // ReadValue returns null for tags it does not handle and for variant vectors that fail
            // their check, so those entries are dropped rather than stored.
            if (value == null) {
                continue;
            }
            // Names are looked up by the full, unmasked id; Hashtable gives null for an id that
            // has no dictionary entry, so the TaggedValue then carries no name.
            string name = (string)names[entry.First];
            properties.Add(new TaggedValue(entry.First, name, value));
        }
    }

    /// <summary>
    /// Returns the live collection rather than a copy, so items added through it are the ones
    /// Serialize writes.
    /// </summary>
    public ResourceCollection Properties
    {
        get { return properties; }
    }

    public System.Guid FormatId
    {
        get { return formatId; }
    }

    public int CodePage
    {
        get { return codePage; }
    }

    /// <summary>
    /// Linear search that returns the offset of the first pair whose id matches exactly, or -1 when
    /// none does; the caller adds the section's start position.
    /// </summary>
    private static int FindOffset(System.Collections.ArrayList entries, int id)
    {
        IntPair entry = default(IntPair);
        for (int i = 0; i < entries.Count; i++) {
            entry = (IntPair)entries[i];
            if (entry.First == id) {
                return entry.Second;
            }
        }
        return -1;
    }

    public byte[] Serialize()
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
        // Header space is 4 bytes for the size, 4 for the count and 8 per pair, with one pair for
        // the code page and one per property, giving 16 + 8 * Count. The dictionary adds one more
        // pair. For 3 properties with a dictionary this is 48, which equals 8 + 5 * 8.
        int offset = 16 + 8 * properties.Count;
        // A dictionary is written when the collection reports a valid item, and it is always
        // written for a section whose format id is UserDefinedFormatId.
        bool hasDictionary = properties.HasValidItem() || formatId.Equals(UserDefinedFormatId);
        if (hasDictionary) {
            offset += 8;
        }
        // Values begin right after the reserved header; the positions recorded below become the
        // pair offsets and count from 0, because the stream holds only this section.
        memoryStream.Position = offset;
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        if (hasDictionary) {
            entries.Add(new IntPair(0, (int)memoryStream.Position));
            WriteDictionary(binaryWriter, properties, codePage);
        }
        entries.Add(new IntPair(1, (int)memoryStream.Position));
        // The code page is written as a VT_I2; the cast to short wraps values above 32767, and the
        // reading constructor undoes this with its mask.
        WriteValue(binaryWriter, (short)codePage, codePage, true);
        for (int i = 0; i < properties.Count; i++) {
            TaggedValue item = properties.Get(i);
            entries.Add(new IntPair(item.Id, (int)memoryStream.Position));
            // With pad true, each value is followed by ExtendStreamTo with 4, so the next offset
            // is recorded only after that step.
            WriteValue(binaryWriter, item.Payload, codePage, true);
        }
        // The header is written last, once the total length and every offset are known.
        memoryStream.Position = 0L;
        binaryWriter.Write((int)memoryStream.Length);
        binaryWriter.Write(entries.Count);
        for (int i = 0; i < entries.Count; i++) {
            IntPair entry = (IntPair)entries[i];
            entry.WriteTo(binaryWriter);
        }
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Reads a count and then that many id/name pairs into names. It stops at the first name that
    /// DataUtilities.IsNonEmpty rejects and keeps the names read up to that point; Hashtable.Add
    /// throws ArgumentException if an id appears twice.
    /// </summary>
    private static void ReadDictionary(System.IO.BinaryReader reader, System.Collections.Hashtable names, int codePage)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++) {
            int id = reader.ReadInt32();
            string name = ReadString(reader, codePage);
            if (!DataUtilities.IsNonEmpty(name)) {
                return;
            }
            names.Add(id, name);
        }
    }

    /// <summary>
    /// Writes the count from CountValidItems, then an id and a label only for items whose label is
    /// valid. ReadDictionary reads exactly that many pairs, so the count and the number of labels
    /// written must agree.
    /// </summary>
    private static void WriteDictionary(System.IO.BinaryWriter writer, ResourceCollection items, int codePage)
    {
        TaggedValue item = default(TaggedValue);
        writer.Write(items.CountValidItems());
        for (int i = 0; i < items.Count; i++) {
            item = items.Get(i);
            if (!item.IsLabelValid()) {
                continue;
            }
            writer.Write(item.Id);
            WriteString(writer, item.Label, codePage);
        }
    }

    /// <summary>
    /// Reads a 4-byte VarEnum tag, then the value in the layout that WriteValue uses for the same
    /// tag.
    /// </summary>
    private static object ReadValue(System.IO.BinaryReader reader, int codePage)
    {
        System.Runtime.InteropServices.VarEnum type = (System.Runtime.InteropServices.VarEnum)reader.ReadInt32();
        switch (type) {
            case System.Runtime.InteropServices.VarEnum.VT_I2: {
                return reader.ReadInt16();
            }
            case System.Runtime.InteropServices.VarEnum.VT_I4: {
                return reader.ReadInt32();
            }
            case System.Runtime.InteropServices.VarEnum.VT_R8: {
                return reader.ReadDouble();
            }
            case System.Runtime.InteropServices.VarEnum.VT_BOOL: {
                // Any non-zero 16-bit value reads as true; WriteValue writes -1 for true.
                return !(reader.ReadInt16() == 0);
            }
            case System.Runtime.InteropServices.VarEnum.VT_UI4: {
                return reader.ReadUInt32();
            }
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR: {
                return ReadAnsiString(reader, codePage);
            }
            case System.Runtime.InteropServices.VarEnum.VT_LPWSTR: {
                string text = ReadUnicodeString(reader);
                // After the UTF-16 text the stream goes through ExtendStreamTo with 4, the same
                // step WriteString takes after writing such text, which keeps reader and writer in
                // step.
                DataUtilities.ExtendStreamTo(reader.BaseStream, 4);
                return text;
            }
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME: {
                long ticks = reader.ReadInt64();
                // Ticks of 0 or less, or beyond DateTime.MaxValue, give DateTime.MinValue;
                // WriteValue writes 0 for MinValue, so that value round-trips.
                if (ticks <= System.DateTime.MinValue.Ticks || ticks > System.DateTime.MaxValue.Ticks) {
                    return System.DateTime.MinValue;
                }
                return WindowsTime.FromTicks(ticks, LanvoDex.Actions.PdfNamedAction.b("\u1ff3\u8b7a\u6bb7\u54ca", 17));
            }
            case System.Runtime.InteropServices.VarEnum.VT_BLOB: {
                int length = reader.ReadInt32();
                // When CanRead rejects the length it becomes 0, and an empty array is returned.
                if (!DataUtilities.CanRead(reader, length)) {
                    length = 0;
                }
                byte[] data = reader.ReadBytes(length);
                return data;
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT: {
                return ReadVariantVector(reader, codePage);
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPSTR: {
                // A vector of LPSTR is read as ANSI text even in a UTF-16 section, so 1200 is
                // replaced by 1252 here; any other code page is used as it is.
                int vectorCodePage = codePage == 1200 ? 1252 : codePage;
                return ReadStringVector(reader, vectorCodePage);
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR: {
                return ReadStringVector(reader, codePage);
            }
            // Unknown tags give null, and the constructor then skips the entry.
            default: {
                return null;
            }
        }
    }

    /// <summary>
    /// Reads a count, then that many strings through ReadString; a count that CanRead rejects
    /// becomes 0 and yields an empty array.
    /// </summary>
    private static string[] ReadStringVector(System.IO.BinaryReader reader, int codePage)
    {
        int count = reader.ReadInt32();
        if (!DataUtilities.CanRead(reader, count)) {
            count = 0;
        }
        string[] array = new string[count];
        for (int i = 0; i < count; i++) {
            array[i] = ReadString(reader, codePage);
        }
        return array;
    }

    /// <summary>
    /// Reads a count and that many nested values, then keeps the array only if every even index
    /// holds a string and every odd index a positive int, and returns null otherwise. For example
    /// {"A", 2, "B", 1} passes, {"A", 0} fails, and an empty array passes.
    /// </summary>
    private static object[] ReadVariantVector(System.IO.BinaryReader reader, int codePage)
    {
        int count = reader.ReadInt32();
        if (!DataUtilities.CanRead(reader, count)) {
            count = 0;
        }
        object[] array = new object[count];
        for (int i = 0; i < count; i++) {
            array[i] = ReadValue(reader, codePage);
        }
        bool flag = true;
        for (int i = 0; i < array.Length; i++) {
            object obj = array[i];
            // A nested value of a tag ReadValue cannot read comes back as null, fails both checks
            // and rejects the whole vector.
            flag &= DataUtilities.IsOdd((long)i) ? obj is int && (int)obj > 0 : obj is string;
        }
        if (!flag) {
            return null;
        }
        return array;
    }

    /// <summary>
    /// Writes a 4-byte VarEnum tag and then the value, using the tag numbers that ReadValue
    /// switches on. For example, 4126 is VT_VECTOR | VT_LPSTR (0x1000 | 30) and 4108 is VT_VECTOR |
    /// VT_VARIANT. Any other runtime type throws NotSupportedException.
    /// </summary>
    private static void WriteValue(System.IO.BinaryWriter writer, object value, int codePage, bool pad)
    {
        int num = 10;
        if (value is string) {
            if (codePage != 1200) {
                // The int literals are written as 4-byte ints, matching the ReadInt32 that reads
                // the tag.
                writer.Write(30);
            } else {
                writer.Write(31);
            }
            WriteString(writer, (string)value, codePage);
        } else if (value is short) {
            writer.Write(2);
            writer.Write((short)value);
        } else if (value is int) {
            writer.Write(3);
            writer.Write((int)value);
        } else if (value is uint) {
            writer.Write(19);
            writer.Write((uint)value);
        } else if (value is double) {
            writer.Write(5);
            writer.Write((double)value);
        } else if (value is bool) {
            writer.Write(11);
            // True is written as -1 and false as 0.
            writer.Write((short)((bool)value ? -1 : 0));
        } else if (value is System.DateTime) {
            writer.Write(64);
            System.DateTime time = (System.DateTime)value;
            if (time != System.DateTime.MinValue) {
                writer.Write(WindowsTime.ToTicks(time, LanvoDex.Actions.PdfNamedAction.b("\u2bcb\u3027\uad08\uac98\ufcc6\uecda\uc863\u1e14\u50d8\u6d8c\u082b\ud8be\u7789\u70f7\u4dae\uc03b\u9038\u7a3b\ud193\u36a7\u2c3e\u5679\uc1ec\ub496\ua7ee\u02f7\uda99\u639a\u520f\ud236\ub425\ud08b\ueb0c\uf840\udf75\u9928\u12a4\ua81d\ud203\u7d59\u8949\ua059\u3281\u13c1\ucb67\u46bf\uffd6\uf26c\u0f24\u4e18\u22d4\ud29a\uc0a3\u3fdf\uc8db\udc82\u9f75\u1e4b\u60cc\u4308\bd4\uf8ba\ubb23\u62ae\u73d9\u580e\udb77\u0a4c\u3644\u384b\u5502\u2be0\u99ec\u0251\ua5b1n", num)));
            } else {
                // MinValue is written as 0 ticks rather than being converted.
                writer.Write(0L);
            }
        } else if (value is byte[]) {
            writer.Write(65);
            byte[] data = (byte[])value;
            writer.Write(data.Length);
            writer.Write(data);
        } else if (value is string[]) {
            if (codePage != 1200) {
                writer.Write(4126);
            } else {
                writer.Write(4127);
            }
            string[] array = (string[])value;
            writer.Write(array.Length);
            foreach (string str in array) {
                WriteString(writer, str, codePage);
            }
        } else if (value is object[]) {
            writer.Write(4108);
            object[] array2 = (object[])value;
            writer.Write(array2.Length);
            for (int i = 0; i < array2.Length; i++) {
                // Elements are written with pad false, so only the vector as a whole goes through
                // the padding step.
                WriteValue(writer, array2[i], codePage, false);
            }
        } else {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("\u05d5\u87bb\ud55f\uce1c\u3f42\u9621\ub6dd\uff71\ufc04\ub2e0\u7b6f\u240c\u0665\u4fd3\u9f96\u4f5f\ub169\u1301\ue70b\u926d\u3433\uf1e3\uf53f\ue113\u07b0\u4b6f\u8bfe\u20c4\ua75d\ub4b4\uf322\ud288\ua65d\uf488\ufec2\u7e4d\ud3b4\u9263\u7e87\u9b95\uf440\uda39\u6186\u52c3\ub4c9\ubb2a\uab8d\u8a98\u05b4\u1738", num));
        }
        if (pad) {
            DataUtilities.ExtendStreamTo(writer.BaseStream, 4);
        }
    }

    /// <summary>
    /// Reads a byte count and that many bytes, decodes them in the given code page and trims
    /// trailing NULs; a count that CanRead rejects gives an empty string.
    /// </summary>
    private static string ReadAnsiString(System.IO.BinaryReader reader, int codePage)
    {
        int num = reader.ReadInt32();
        if (!DataUtilities.CanRead(reader, num)) {
            num = 0;
        }
        byte[] array = reader.ReadBytes(num);
        string text = System.Text.Encoding.GetEncoding(codePage).GetString(array, 0, num);
        return text.TrimEnd('\0');
    }

    private static void WriteAnsiString(System.IO.BinaryWriter writer, string value, int codePage)
    {
        byte[] bytes;
        // The terminator is appended before encoding, so the written length counts it: "Ab" in
        // 1252 is written with length 3.
        value = value + '\0';
        bytes = System.Text.Encoding.GetEncoding(codePage).GetBytes(value);
        writer.Write(bytes.Length);
        writer.Write(bytes);
    }

    /// <summary>
    /// The length is in UTF-16 characters and includes the terminator. Negative lengths, lengths
    /// whose byte size would overflow int and lengths that CanRead rejects all become 0. The last
    /// two bytes, the terminator, are left out of the decoded text: for a length of 3, 6 bytes are
    /// read and 4 are decoded.
    /// </summary>
    private static string ReadUnicodeString(System.IO.BinaryReader reader)
    {
        int length = reader.ReadInt32();
        if (length < 0 || length > int.MaxValue / 2 || !DataUtilities.CanRead(reader, length * 2)) {
            length = 0;
        }
        int num = length * 2;
        byte[] bytes = reader.ReadBytes(num);
        return System.Text.Encoding.Unicode.GetString(bytes, 0, System.Math.Max(num - 2, 0));
    }

    private static void WriteUnicodeString(System.IO.BinaryWriter writer, string value)
    {
        // The length counts the terminator, so "Ab" writes 3, then 4 bytes of text and 2 zero
        // bytes.
        writer.Write(value.Length + 1);
        writer.Write(System.Text.Encoding.Unicode.GetBytes(value));
        writer.Write((short)0);
    }

    /// <summary>
    /// Code page 1200 means UTF-16 text followed by ExtendStreamTo with 4; any other code page
    /// reads length-prefixed text with no such step. WriteString makes the same choice.
    /// </summary>
    private static string ReadString(System.IO.BinaryReader reader, int codePage)
    {
        if (codePage == 1200) {
            string value = ReadUnicodeString(reader);
            DataUtilities.ExtendStreamTo(reader.BaseStream, 4);
            return value;
        }
        return ReadAnsiString(reader, codePage);
    }

    private static void WriteString(System.IO.BinaryWriter writer, string value, int codePage)
    {
        if (codePage == 1200) {
            WriteUnicodeString(writer, value);
            DataUtilities.ExtendStreamTo(writer.BaseStream, 4);
            return;
        }
        WriteAnsiString(writer, value, codePage);
    }

    /// <summary>
    /// Builds the three format ids once, each from a string returned by PdfNamedAction.b; Serialize
    /// compares formatId with UserDefinedFormatId to decide whether to write a dictionary.
    /// </summary>
    static PropertySection()
    {
        int num = 4;
        SummaryInformationFormatId = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("\ue1f9\uebe3\uedd0\uf0d6\ub873\ueb06\ubf39\uab31\ua73f\ue933\ue52b\ubced\ub465\u7f6e\u8dbd\uecd4\u764b\u3863\u64a5\u5e0b\uaa42\u37ca\u7e9c\uc9f0\udc66\u05c7\uba67\ua5a8\u9f4b\uf766\uf887\u9dbc\u1033\u0accn", num));
        DocumentSummaryInformationFormatId = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("\ue1f9\uebe3\uedd0\uf0d6\ub873\ueb06\ubf39\uab31\ua73f\ue933\ue52b\ubced\ub465\u7f6e\u8dbd\uecd4\u764b\u3863\u64a5\u5e0b\uaa42\u37ca\u7e9c\uc9f0\udc66\u05c7\uba67\ua5a8\u9f4b\uf766\uf887\u9dbc\u1033\u0accn", num));
        UserDefinedFormatId = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("\ue1f9\uebe3\uedd0\uf0d6\ub873\ueb06\ubf39\uab31\ua73f\ue933\ue52b\ubced\ub465\u7f6e\u8dbd\uecd4\u764b\u3863\u64a5\u5e0b\uaa42\u37ca\u7e9c\uc9f0\udc66\u05c7\uba67\ua5a8\u9f4b\uf766\uf887\u9dbc\u1033\u0accn", num));
    }
}
