/// <summary>
/// Reads and writes one section of a property set. A section is a header holding the total byte
/// size and an entry count, then a table of (id, offset) pairs, then typed values that the offsets
/// point to. The reading constructor parses the table, takes the code page from id 1 (default
/// 1252), resolves names from the dictionary at id 0, and loads every entry with id 2 or above into
/// the entry list. Serialize does the reverse: it reserves space for the header and table, writes
/// the dictionary, code page and values after that space, then seeks back to fill in the header.
/// Code page 1200 selects UTF-16 strings; any other value uses the Encoding for that code page.
/// </summary>
internal class PropertySet {
    private const short CodePageWindows1252 = 1252;

    private const short CodePageUnicode = 1200;

    /// <summary>
    /// Unicode strings and top-level values are padded so that the next item starts on a multiple
    /// of this many bytes from the stream start.
    /// </summary>
    private const int Alignment = 4;

    /// <summary>
    /// Id 0 holds the name dictionary and id 1 holds the code page, so only ids from 2 upward are
    /// user properties.
    /// </summary>
    private const int DictionaryPropertyId = 0;

    private const int CodePagePropertyId = 1;

    private const int FirstUserPropertyId = 2;

    /// <summary>
    /// All three format ids are assigned in the static constructor; UserDefinedGuid also forces
    /// Serialize to write a dictionary.
    /// </summary>
    public static System.Guid SummaryGuid;

    public static System.Guid DocSummaryGuid;

    public static System.Guid UserDefinedGuid;

    private readonly int codePage;

    private readonly EntryList2 properties;

    /// <summary>
    /// Only stored and returned; Serialize does not write it.
    /// </summary>
    private System.Guid formatId = System.Guid.Empty;

    /// <summary>
    /// Shared by both public constructors so that each instance starts with an empty entry list.
    /// </summary>
    private PropertySet(System.Guid formatId) {
        this.formatId = formatId;
        this.properties = new EntryList2();
    }

    public PropertySet(System.Guid formatId, int codePage) : this(formatId) {
        int num = 5;
        // A zero or negative code page throws before the field is set.
        if (codePage <= 0) {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        this.codePage = codePage;
    }

    public PropertySet(System.Guid formatId, System.IO.BinaryReader reader) : this(formatId) {
        // Every offset in the table is relative to the section start, so that start is captured
        // before the header is read.
        long position = reader.BaseStream.Position;
        // The leading section size is read only to move past it.
        reader.ReadInt32();
        int num = reader.ReadInt32();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // Each table entry becomes an IntRange whose Start is used below as the property id and
        // whose End as its offset.
        for (int i = 0; i < num; i++) {
            arrayList.Add(new IntRange(reader));
        }
        // Stays 1252 if there is no id 1 entry or its value is not a short.
        this.codePage = CodePageWindows1252;
        int num2 = PropertySet.FindOffset(arrayList, CodePagePropertyId);
        if (num2 != -1) {
            reader.BaseStream.Position = position + (long)num2;
            // Code page 0 is passed because the real one is not yet known; only a short result is
            // accepted.
            object obj = PropertySet.ReadValue(reader, 0);
            if (obj is short) {
                // Masking turns a negative short into its unsigned code page, e.g. -535 & 65535 =
                // 65001.
                this.codePage = (short)obj & 65535;
            }
        }
        // Maps property id to name, filled only when a dictionary (id 0) is present.
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        int num4 = PropertySet.FindOffset(arrayList, DictionaryPropertyId);
        if (num4 != -1) {
            reader.BaseStream.Position = position + (long)num4;
            PropertySet.ReadDictionary(reader, hashtable, this.codePage);
        }
        // Start is masked with 0x0FFFFFFF to decide whether the entry is a user property, e.g.
        // 0x10000002 masks to 2 and is kept, but the unmasked Start is still used as the id and
        // dictionary key.
        foreach (IntRange current in arrayList) {
            long num3 = current.Start & 268435455L;
            if (num3 >= FirstUserPropertyId) {
                reader.BaseStream.Position = position + (long)current.End;
                object obj2 = PropertySet.ReadValue(reader, this.codePage);
                // Values of unknown types, and blobs or vectors that fail their length checks,
                // come back null and are dropped.
                if (obj2 != null) {
                    // The Hashtable indexer yields null for ids without a dictionary name, so such
                    // entries get a null name.
                    string text = (string)hashtable[current.Start];
                    this.properties.Add(new ResourceEntry(current.Start, text, obj2));
                }
            }
        }
    }

    public EntryList2 Properties() {
        return this.properties;
    }

    public System.Guid FormatId() {
        return this.formatId;
    }

    public int CodePage() {
        return this.codePage;
    }

    /// <summary>
    /// Linear search returning the offset of the first entry whose unmasked Start equals id, or -1
    /// when none matches.
    /// </summary>
    private static int FindOffset(System.Collections.ArrayList ranges, int id) {
        for (int i = 0; i < ranges.Count; i++) {
            IntRange range = (IntRange)ranges[i];
            if (range.Start == id) {
                return range.End;
            }
        }
        return -1;
    }

    public byte[] Serialize() {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream);
        // 8 header bytes plus 8 for the code-page table slot make 16, then 8 per property; e.g. 3
        // properties without a dictionary reserve 40 bytes, so the first value starts at offset
        // 40.
        int num = 16 + 8 * this.properties.Count();
        // A dictionary is written when HasMatchingEntry is true or the section uses
        // UserDefinedGuid, and it needs one more 8-byte table slot.
        bool flag = this.properties.HasMatchingEntry() || this.formatId.Equals(PropertySet.UserDefinedGuid);
        if (flag) {
            num += 8;
        }
        // Writing past the end of a MemoryStream zero-fills the gap, so the reserved header area
        // exists when it is overwritten later.
        memoryStream.Position = (long)num;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (flag) {
            // Each offset is taken just before its value is written, so it points at that value's
            // type tag.
            arrayList.Add(new IntRange(DictionaryPropertyId, (int)memoryStream.Position));
            PropertySet.WriteDictionary(binaryWriter, this.properties, this.codePage);
        }
        arrayList.Add(new IntRange(CodePagePropertyId, (int)memoryStream.Position));
        PropertySet.WriteValue(binaryWriter, (short)this.codePage, this.codePage, true);
        for (int i = 0; i < this.properties.Count(); i++) {
            ResourceEntry entry = this.properties.GetEntry(i);
            // A value of an unsupported type makes WriteValue throw, so Serialize returns nothing
            // in that case.
            arrayList.Add(new IntRange(entry.Id, (int)memoryStream.Position));
            PropertySet.WriteValue(binaryWriter, entry.Value, this.codePage, true);
        }
        // By now Length covers every value, so the first int written is the full section size.
        memoryStream.Position = 0L;
        binaryWriter.Write((int)memoryStream.Length);
        binaryWriter.Write(arrayList.Count);
        // Table order is dictionary, code page, then properties in list order; reading locates
        // entries by id, not by position.
        for (int j = 0; j < arrayList.Count; j++) {
            ((IntRange)arrayList[j]).WriteTo(binaryWriter);
        }
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Reads a pair count, then (id, name) pairs; reading stops at the first name
    /// DataUtils.IsNonEmpty rejects, and Hashtable.Add throws on a duplicate id.
    /// </summary>
    private static void ReadDictionary(System.IO.BinaryReader reader,
                           System.Collections.Hashtable names, int codePage) {
        int num = reader.ReadInt32();
        for (int i = 0; i < num; i++) {
            int num2 = reader.ReadInt32();
            string text = PropertySet.ReadString(reader, codePage);
            if (!DataUtils.IsNonEmpty(text)) {
                return;
            }
            names.Add(num2, text);
        }
    }

    private static void WriteDictionary(System.IO.BinaryWriter writer, EntryList2 entries,
                           int codePage) {
        // MatchCount is the pair count ReadDictionary will loop over; only entries passing
        // IsNameValid are written as pairs.
        writer.Write(entries.MatchCount());
        for (int i = 0; i < entries.Count(); i++) {
            ResourceEntry entry = entries.GetEntry(i);
            if (entry.IsNameValid()) {
                writer.Write(entry.Id);
                PropertySet.WriteString(writer, entry.Name, codePage);
            }
        }
    }

    /// <summary>
    /// Reads a 4-byte VarEnum tag and returns the boxed value, or null for any tag not handled
    /// here. Short and bool values are not padded here; top-level reads seek to each offset, so
    /// trailing padding never matters.
    /// </summary>
    private static object ReadValue(System.IO.BinaryReader reader, int codePage) {
        System.Runtime.InteropServices.VarEnum varEnum = (System.Runtime.InteropServices.VarEnum)reader.ReadInt32();
        switch (varEnum) {
            case System.Runtime.InteropServices.VarEnum.VT_I2:
                return reader.ReadInt16();
            case System.Runtime.InteropServices.VarEnum.VT_I4:
                return reader.ReadInt32();
            case System.Runtime.InteropServices.VarEnum.VT_R8:
                return reader.ReadDouble();
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
                // Any nonzero short reads as true; WriteValue writes true as -1.
                return reader.ReadInt16() != 0;
            case System.Runtime.InteropServices.VarEnum.VT_UI4:
                return reader.ReadUInt32();
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
                return PropertySet.ReadAnsiString(reader, codePage);
            case System.Runtime.InteropServices.VarEnum.VT_LPWSTR: {
                string result = PropertySet.ReadUnicodeString(reader);
                // UTF-16 strings are padded, so the position is moved to the next 4-byte boundary.
                DataUtils.AlignStreamPosition(reader.BaseStream, Alignment);
                return result;
            }
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME: {
                long fileTime = reader.ReadInt64();
                // DateTime.MinValue.Ticks is 0, so zero, negative or too-large times read as
                // DateTime.MinValue, which WriteValue writes back as 0.
                if (fileTime <= System.DateTime.MinValue.Ticks || fileTime > System.DateTime.MaxValue.Ticks) {
                    return System.DateTime.MinValue;
                }
                return FileTimeConverter.yeo(fileTime,
                                   LanvoDex.Actions.PdfNamedAction.b("", 1));
            }
            case System.Runtime.InteropServices.VarEnum.VT_BLOB: {
                int count = reader.ReadInt32();
                // A negative length, or one larger than the bytes left, yields null instead of a
                // short or oversized read.
                if (!PropertySet.IsCountAvailable(reader, count, 1)) {
                    return null;
                }
                return reader.ReadBytes(count);
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT:
                return PropertySet.ReadVariantVector(reader, codePage);
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPSTR:
                // String vectors tagged as single-byte never decode with 1200; that code page is
                // replaced by 1252 and any other one is kept.
                return PropertySet.ReadStringArray(reader, codePage == CodePageUnicode ? CodePageWindows1252 : codePage);
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR:
                return PropertySet.ReadStringArray(reader, codePage);
        }
        return null;
    }

    /// <summary>
    /// Guards allocations: count must be non-negative and fit the remaining bytes at minElementSize
    /// each, e.g. 100 bytes left at size 4 accepts up to 25.
    /// </summary>
    private static bool IsCountAvailable(System.IO.BinaryReader reader, int count, int minElementSize) {
        if (count < 0) {
            return false;
        }
        System.IO.Stream stream = reader.BaseStream;
        return count <= (stream.Length - stream.Position) / minElementSize;
    }

    private static string[] ReadStringArray(System.IO.BinaryReader reader, int codePage) {
        int num = reader.ReadInt32();
        // Each string takes at least its 4-byte length prefix, hence the minimum size of 4.
        if (!PropertySet.IsCountAvailable(reader, num, 4)) {
            return null;
        }
        string[] array = new string[num];
        for (int i = 0; i < num; i++) {
            array[i] = PropertySet.ReadString(reader, codePage);
        }

        return array;
    }

    /// <summary>
    /// Reads count tagged values recursively; the array is kept only when every index where
    /// DataUtils.IsOddValue holds has a positive int and every other index has a string, else null.
    /// An empty vector passes and returns an empty array.
    /// </summary>
    private static object[] ReadVariantVector(System.IO.BinaryReader reader, int codePage) {
        int num = reader.ReadInt32();
        if (!PropertySet.IsCountAvailable(reader, num, 4)) {
            return null;
        }
        object[] array = new object[num];
        for (int i = 0; i < num; i++) {
            array[i] = PropertySet.ReadValue(reader, codePage);
        }

        bool flag = true;
        for (int j = 0;
             j < array.Length;
             j++) {
            flag &= DataUtils.IsOddValue((long)j)
                  ? (array[j] is int && (int)array[j] > 0)
                  : array[j] is string;
        }

        if (flag) {
            return array;
        }

        return null;
    }

    /// <summary>
    /// Writes the VarEnum tag matching the runtime type, then the value; vector tags are VT_VECTOR
    /// (4096) plus the element tag, e.g. 4096 + 12 = 4108 for variants.
    /// </summary>
    private static void WriteValue(System.IO.BinaryWriter writer, object value,
                           int codePage, bool align) {
        if (value is string) {
            writer.Write(codePage == CodePageUnicode ? 31 : 30);
            PropertySet.WriteString(writer, (string)value, codePage);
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
            // True is written as -1 and false as 0 in a 2-byte field.
            writer.Write((short)((bool)value ? -1 : 0));
        } else if (value is System.DateTime) {
            writer.Write(64);
            System.DateTime dateTime = (System.DateTime)value;
            // DateTime.MinValue is written as 0, which ReadValue maps back to DateTime.MinValue.
            if (dateTime == System.DateTime.MinValue) {
                writer.Write(0L);
            } else {
                writer.Write(FileTimeConverter.yeo(dateTime,
                                      LanvoDex.Actions.PdfNamedAction.b("", 18)));
            }
        } else if (value is byte[]) {
            writer.Write(65);
            byte[] array3 = (byte[])value;
            // Blobs carry only a byte count, with no terminator.
            writer.Write(array3.Length);
            writer.Write(array3);
        } else if (value is string[]) {
            // The tag follows the code page, so 1200 writes a UTF-16 string vector and any other
            // code page a single-byte one.
            writer.Write(codePage == CodePageUnicode ? 4127 : 4126);
            string[] array = (string[])value;
            writer.Write(array.Length);
            for (int i = 0; i < array.Length; i++) {
                PropertySet.WriteString(writer, array[i], codePage);
            }
        } else if (value is object[]) {
            writer.Write(4108);
            object[] array2 = (object[])value;
            writer.Write(array2.Length);
            for (int j = 0; j < array2.Length; j++) {
                // Elements carry their own tags and are written unpadded, matching ReadValue,
                // which does not skip padding between them.
                PropertySet.WriteValue(writer, array2[j], codePage, false);
            }
        } else {
            // Any type not listed above, including null, throws NotSupportedException.
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        if (align) {
            DataUtils.AlignStreamPosition(writer.BaseStream, Alignment);
        }
    }

    /// <summary>
    /// The length is a byte count that includes the terminator; when DataUtils.CanReadBytes rejects
    /// it, zero bytes are read and the result is empty, though the length prefix stays consumed.
    /// </summary>
    private static string ReadAnsiString(System.IO.BinaryReader reader, int codePage) {
        int num2 = reader.ReadInt32();
        if (!DataUtils.CanReadBytes(reader, num2)) {
            num2 = 0;
        }
        byte[] bytes = reader.ReadBytes(num2);
        string text = System.Text.Encoding.GetEncoding(codePage).GetString(bytes, 0, num2);
        return text.TrimEnd(new char[] {
                                           '\0'
                                       });
    }

    private static void WriteAnsiString(System.IO.BinaryWriter writer, string text,
                           int codePage) {
        // The terminator is encoded with the text, so "ab" in code page 1252 is written as length
        // 3 followed by 61 62 00.
        text = text + '\0';
        byte[] bytes =
            System.Text.Encoding.GetEncoding(codePage).GetBytes(text);
        writer.Write(bytes.Length);
        writer.Write(bytes);
    }

    /// <summary>
    /// The count is in UTF-16 units including the terminator, so count 3 reads 6 bytes and decodes
    /// the first 4 as two characters.
    /// </summary>
    private static string ReadUnicodeString(System.IO.BinaryReader reader) {
        int count = reader.ReadInt32();
        if (!PropertySet.IsCountAvailable(reader, count, 2)) {
            return string.Empty;
        }
        int num = count * 2;
        byte[] bytes = reader.ReadBytes(num);
        return System.Text.Encoding.Unicode.GetString(bytes, 0,
                                                      num - 2);
    }

    private static void WriteUnicodeString(System.IO.BinaryWriter writer, string text) {
        // The written count includes one extra unit for the zero short written after the text.
        writer.Write(text.Length + 1);
        writer.Write(System.Text.Encoding.Unicode.GetBytes(text));
        writer.Write((short)0);
    }

    /// <summary>
    /// Only UTF-16 strings are padded to 4 bytes; single-byte strings follow each other unpadded,
    /// as WriteString also does.
    /// </summary>
    private static string ReadString(System.IO.BinaryReader reader, int codePage) {
        string result;
        if (codePage == CodePageUnicode) {
            result = PropertySet.ReadUnicodeString(reader);
            DataUtils.AlignStreamPosition(reader.BaseStream, Alignment);
        } else {
            result = PropertySet.ReadAnsiString(reader, codePage);
        }
        return result;
    }

    private static void WriteString(System.IO.BinaryWriter writer, string text,
                           int codePage) {
        if (codePage == CodePageUnicode) {
            PropertySet.WriteUnicodeString(writer, text);
            DataUtils.AlignStreamPosition(writer.BaseStream, Alignment);
            return;
        }

        PropertySet.WriteAnsiString(writer, text, codePage);
    }

    /// <summary>
    /// Assigns the three public format ids once, before any instance is created.
    /// </summary>
    static PropertySet() {
        int num = 10;
        PropertySet.SummaryGuid = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("", num));
        PropertySet.DocSummaryGuid = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("", num));
        PropertySet.UserDefinedGuid = new System.Guid(LanvoDex.Actions.PdfNamedAction.b("", num));
    }
}
