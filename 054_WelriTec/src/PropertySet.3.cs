/*
 * Reads and writes a property set section: a size and a header count, a table of id and offset
 * pairs, then typed values stored at offsets measured from the section start. The reading
 * constructor first collects every header, then reads the code page property, then the dictionary
 * of names, and finally each user property, pairing it with its name. Serialize works in reverse:
 * it skips past the space for the header table, writes the values while noting their offsets, then
 * seeks back to fill in the table. The code page chosen at the start decides whether every string
 * is handled as UTF-16 or as bytes.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Core.Silverlight;
using WelriTec.Collections;

internal class PropertySet
{
    private const short AnsiCodePage = 1252;

    private const short UnicodeCodePage = 1200;

    private const int Alignment = 4;

    private const int DictionaryPropertyId = 0;

    private const int CodePagePropertyId = 1;

    private const int FirstUserPropertyId = 2;

    private const int MaxPropertyId = 2147483647;

    private const int LocalePropertyId = -2147483648;

    private const int BehaviorPropertyId = -2147483645;

    private const long FileTimeEpochTicks = 504911232000000000L;

    private const int VectorOfVariants = 4108;

    private const int VectorOfAnsiStrings = 4126;

    private const int VectorOfUnicodeStrings = 4127;

    public static Guid SummaryInformationFormatId;

    public static Guid DocumentSummaryFormatId;

    public static Guid UserDefinedFormatId;

    /// <summary>
    /// Fixed by the constructors; the value 1200 sends strings through the UTF-16 paths, and any
    /// other value sends them through the byte-string paths.
    /// </summary>
    private readonly int codePage;

    private readonly PropertyCollection properties;

    private Guid formatId = Guid.Empty;

    private PropertySet(Guid formatId)
    {
        this.formatId = formatId;
        properties = new PropertyCollection();
    }

    public PropertySet(Guid formatId, int codePage): this(formatId)
    {
        int b = 17;

        // Zero and negative code pages are rejected here; the reading constructor never reaches
        // this check.
        if (codePage <= 0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("التخطيط=e:\\sourcecode\\document\\silverlight.doc\\ConsoleApplication3\\src\\Base\\ColumnCollection.aC\u0001", b));
        }

        this.codePage = codePage;
    }

    public PropertySet(Guid formatId, BinaryReader reader): this(formatId)
    {
        // Every offset in the header table is relative to this starting position, so the readers
        // below add it back before seeking.
        long position = reader.BaseStream.Position;

        // The stored section size is read only to move past it.
        reader.ReadInt32();

        // Each header takes eight bytes, so a count larger than the remaining bytes divided by
        // eight ends the read with an EndOfStreamException.
        int num = ReadCount(reader, 8);

        SynchronizedListHost headers = new SynchronizedListHost();

        for (int i = 0; i < num; i++)
        {
            headers.Add(new PropertyHeader(reader));
        }

        // This default stays when there is no code page property or its value is not a short.
        codePage = 1252;

        int num2 = FindOffset(headers, 1);

        if (num2 != -1)
        {
            reader.BaseStream.Position = position + num2;

            object obj = ReadValue(reader, 0);

            if (obj is short)
            {
                short num3 = (short)obj;

                // The mask turns a negative short into its unsigned code page; for example, 65001
                // stored as a short reads as -535, and -535 & 0xFFFF gives 65001 again.
                codePage = num3 & 0xFFFF;
            }
        }

        // Names are loaded before the values so that each value can be paired with its name in the
        // loop below.
        spr᫄ dictionary = new spr᫄();

        int num4 = FindOffset(headers, 0);

        if (num4 != -1)
        {
            reader.BaseStream.Position = num4 + position;

            ReadDictionary(reader, dictionary, codePage);
        }

        for (int j = 0; j < headers.Count; j++)
        {
            PropertyHeader header = (PropertyHeader)headers.ᜀ(j);

            // Ids 0 and 1 belong to the dictionary and the code page, which were handled above, so
            // only ids of 2 and up become properties.
            long id = header.jdw & 268435455L;

            if (id < 2)
            {
                continue;
            }

            if (id > int.MaxValue)
            {
                continue;
            }

            reader.BaseStream.Position = position + header.ᜁ;

            object value = ReadValue(reader, codePage);

            // Values that ReadValue does not recognise come back as null and are dropped rather
            // than stored.
            if (value == null)
            {
                continue;
            }

            string text = (string)dictionary.ᜅ(header.jdw);

            properties.ᜀ(new NamedProperty(header.jdw, text, value));
        }
    }

    public PropertyCollection Properties() {
        return properties;
    }

    public Guid FormatId() {
        return formatId;
    }

    public int CodePage() {
        return codePage;
    }

    /// <summary>
    /// Returns the offset of the first header with the given id, or -1 when no header matches.
    /// </summary>
    private static int FindOffset(SynchronizedListHost headers, int propertyId)
    {
        for (int i = 0; i < headers.Count; i++)
        {
            PropertyHeader header = (PropertyHeader)headers.ᜀ(i);

            if (header.jdw != propertyId)
            {
                continue;
            }

            return header.ᜁ;
        }

        return -1;
    }

    public byte[] Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();

        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

        // Sixteen bytes cover the size and count fields plus the code page header, and each
        // property adds eight; with three properties and a dictionary, 16 + 24 + 8 = 48 bytes are
        // reserved before the first value.
        int num = 16 + 8 * properties.ᜂ();

        // The dictionary is written when the collection asks for it, and always for the
        // user-defined format id.
        bool writeDictionary = properties.ᜀ() || formatId.Equals(UserDefinedFormatId);

        if (writeDictionary)
        {
            num += 8;
        }

        // Values are written first, starting after the reserved header space, so their offsets are
        // known by the time the table is written.
        memoryStream.Position = num;

        SynchronizedListHost headers = new SynchronizedListHost();

        if (writeDictionary)
        {
            headers.Add(new PropertyHeader(0, (int)memoryStream.Position));

            WriteDictionary(binaryWriter, properties, codePage);
        }

        headers.Add(new PropertyHeader(1, (int)memoryStream.Position));

        // The code page is always written, as a two-byte value, and it is always the first header
        // after the dictionary.
        WriteValue(binaryWriter, (short)codePage, codePage, true);

        for (int i = 0; i < properties.ᜂ(); i++)
        {
            NamedProperty property = properties.ᜀ(i);

            headers.Add(new PropertyHeader(property.czf, (int)memoryStream.Position));

            WriteValue(binaryWriter, property.ᜂ, codePage, true);
        }

        // Writing the size and count at position 0 overwrites only the reserved area, because the
        // full body already sets the stream length.
        memoryStream.Position = 0L;

        binaryWriter.Write((int)memoryStream.Length);

        binaryWriter.Write(headers.Count);

        for (int j = 0; j < headers.Count; j++)
        {
            PropertyHeader header = (PropertyHeader)headers.ᜀ(j);

            header.ᜀ(binaryWriter);
        }

        return memoryStream.ToArray();
    }

    /// <summary>
    /// Reading stops early, keeping the entries already added, when ArgumentGuard.ᜋ rejects a name.
    /// </summary>
    private static void ReadDictionary(BinaryReader reader, spr᫄ dictionary, int codePage)
    {
        int num = reader.ReadInt32();

        for (int i = 0; i < num; i++)
        {
            int key = reader.ReadInt32();

            string text = ReadString(reader, codePage);

            if (!ArgumentGuard.ᜋ(text))
            {
                return;
            }

            dictionary.Add(key, text);
        }
    }

    private static void WriteDictionary(BinaryWriter writer, PropertyCollection properties, int codePage)
    {
        // The count written here comes from properties.ᜁ(), while entries are written only for
        // properties whose ᜀ() returns true, so the two must agree for a reader to parse the
        // dictionary.
        writer.Write(properties.ᜁ());

        for (int i = 0; i < properties.ᜂ(); i++)
        {
            NamedProperty property = properties.ᜀ(i);

            if (property.ᜀ())
            {
                writer.Write(property.czf);

                WriteString(writer, property.ᜁ, codePage);
            }
        }
    }

    /// <summary>
    /// Reads a four-byte type code followed by that type's payload. Unknown codes return null
    /// without reading any further.
    /// </summary>
    private static object ReadValue(BinaryReader reader, int codePage)
    {
        VarEnum varEnum = (VarEnum)reader.ReadInt32();

        switch (varEnum)
        {
            case VarEnum.VT_I2:
                return reader.ReadInt16();
            case VarEnum.VT_I4:
                return reader.ReadInt32();
            case VarEnum.VT_R4:
                return null;
            case VarEnum.VT_R8:
                return reader.ReadDouble();
            case VarEnum.VT_BOOL:
                // Any nonzero short counts as true, which matches WriteValue writing -1 for true.
                return reader.ReadInt16() != 0;
            case VarEnum.VT_UI4:
                return reader.ReadUInt32();
            case VarEnum.VT_LPSTR:
                return ReadAnsiString(reader, codePage);
            case VarEnum.VT_LPWSTR:
                {
                    string text = ReadUnicodeString(reader);

                    ArgumentGuard.ᜁ(reader.BaseStream, 4);

                    return text;
                }
            case VarEnum.VT_FILETIME:
                {
                    long num2 = reader.ReadInt64();

                    // A zero or negative stored value maps to DateTime.MinValue, and WriteValue
                    // writes MinValue back as zero, so an empty date keeps its value through a
                    // round trip.
                    if (num2 <= DateTime.MinValue.Ticks || num2 > DateTime.MaxValue.Ticks)
                    {
                        return DateTime.MinValue;
                    }
                    return FileTimeToDateTime(num2, ColumnCollection.b("String", 7));
                }
            case VarEnum.VT_BLOB:
                {
                    // A blob's length is checked against the remaining bytes, one byte per
                    // element, before the bytes are read.
                    int num = ReadCount(reader, 1);

                    byte[] array = reader.ReadBytes(num);

                    return array;
                }
        }

        switch ((int)varEnum)
        {
            case VectorOfVariants:
                return ReadVariantVector(reader, codePage);
            case VectorOfAnsiStrings:
                // A vector of byte strings cannot use UTF-16, so a section marked 1200 falls back
                // to 1252 for it.
                return ReadStringVector(reader, codePage == 1200 ? 1252 : codePage);
            case VectorOfUnicodeStrings:
                return ReadStringVector(reader, codePage);
        }

        return null;
    }

    /// <summary>
    /// Rejects negative counts and counts that could not fit in the rest of the stream; for
    /// example, with 100 bytes left and four-byte elements, any count above 25 throws.
    /// </summary>
    private static int ReadCount(BinaryReader reader, int elementSize)
    {
        int count = reader.ReadInt32();
        Stream stream = reader.BaseStream;
        if (count < 0 || count > (stream.Length - stream.Position) / elementSize)
        {
            throw new EndOfStreamException();
        }
        return count;
    }

    private static string[] ReadStringVector(BinaryReader reader, int codePage)
    {
        int num = ReadCount(reader, 4);
        string[] array = new string[num];

        for (int i = 0; i < num; i++)
        {
            array[i] = ReadString(reader, codePage);
        }
        return array;
    }

    private static object[] ReadVariantVector(BinaryReader reader, int codePage)
    {
        int num = ReadCount(reader, 4);
        object[] array = new object[num];

        for (int i = 0; i < num; i++)
        {
            // The code is peeked at and the position restored, so ReadValue reads the same type
            // code again.
            long start = reader.BaseStream.Position;

            if (reader.ReadInt32() == VectorOfVariants)
            {
                // A vector nested inside a variant vector makes the whole vector null.
                return null;
            }

            reader.BaseStream.Position = start;

            array[i] = ReadValue(reader, codePage);
        }

        bool flag = true;

        for (int j = 0; j < array.Length; j++)
        {
            object item = array[j];

            // Each element is checked by its index: when ArgumentGuard.ᜀ returns true for the
            // index, the element must be a positive int, otherwise it must be a string. A single
            // failure discards the whole array.
            flag &= ArgumentGuard.ᜀ((long)j) ? (item is int && (int)item > 0) : (item is string);
        }
        if (!flag)
        {
            return null;
        }
        return array;
    }

    /// <summary>
    /// The type codes written here are the ones ReadValue reads back. The order of the type tests
    /// fixes which code each value gets. Vector elements pass false for align, so only the outer
    /// value receives the final ArgumentGuard call.
    /// </summary>
    private static void WriteValue(BinaryWriter writer, object value, int codePage, bool align)
    {
        if (value is string)
        {
            if (codePage == 1200)
            {
                writer.Write(31);
            }
            else
            {
                writer.Write(30);
            }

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

            bool flag = (bool)value;

            // True is written as -1, so all bits of the short are set.
            writer.Write((short)(flag ? -1 : 0));
        }
        else if (value is DateTime)
        {
            writer.Write(64);

            DateTime dateTime = (DateTime)value;

            if (dateTime == DateTime.MinValue)
            {
                writer.Write(0L);
            }
            else
            {
                writer.Write(DateTimeToFileTime(dateTime, ColumnCollection.b("String", 11)));
            }
        }
        else if (value is byte[])
        {
            writer.Write(65);

            byte[] array3 = (byte[])value;

            writer.Write(array3.Length);

            writer.Write(array3);
        }
        else if (value is string[])
        {
            if (codePage == 1200)
            {
                writer.Write(VectorOfUnicodeStrings);
            }
            else
            {
                writer.Write(VectorOfAnsiStrings);
            }

            string[] strings = (string[])value;

            writer.Write(strings.Length);

            foreach (string item in strings)
            {
                WriteString(writer, item, codePage);
            }
        }
        else if (value is object[])
        {
            object[] array = (object[])value;

            writer.Write(VectorOfVariants);

            writer.Write(array.Length);

            foreach (object item in array)
            {
                WriteValue(writer, item, codePage, false);
            }
        }
        else
        {
            // Any other type, including null, throws here before any bytes are written for it.
            throw new NotSupportedException(ColumnCollection.b("آپ نے استثنائی ردعمل کو قبول نہیں کیا http://aka.ms/aspnetcore-hsts|", 11));
        }

        if (align)
        {
            ArgumentGuard.ᜁ(writer.BaseStream, 4);
        }
    }

    private static string ReadAnsiString(BinaryReader reader, int codePage)
    {
        int num = reader.ReadInt32();

        if (!ArgumentGuard.ᜀ(reader, num))
        {
            num = 0;
        }
        byte[] bytes = reader.ReadBytes(num);

        string text = Encoding.UTF8.GetString(bytes, 0, num);

        // A terminating zero byte counts toward the stored length, and it is trimmed here.
        return text.TrimEnd(new char[1]);
    }

    private static void WriteAnsiString(BinaryWriter writer, string value, int codePage)
    {
        // The terminator is added before encoding so that the length written includes it, matching
        // the trim in ReadAnsiString.
        value = value + '\0';

        byte[] bytes = Encoding.GetEncoding(ArgumentGuard.ᜀ(codePage)).GetBytes(value);

        writer.Write(bytes.Length);

        writer.Write(bytes);
    }

    private static string ReadUnicodeString(BinaryReader reader)
    {
        // The count is in UTF-16 characters and includes the terminator; "Hi" is stored as 3, so
        // six bytes are read and the first four are decoded.
        int num = ReadCount(reader, 2) * 2;

        byte[] bytes = reader.ReadBytes(num);

        return Encoding.Unicode.GetString(bytes, 0, num - 2);
    }

    private static void WriteUnicodeString(BinaryWriter writer, string value)
    {
        // The length includes the terminator, which is written as a separate two-byte zero after
        // the characters.
        writer.Write(value.Length + 1);

        writer.Write(Encoding.Unicode.GetBytes(value));

        writer.Write((short)0);
    }

    private static string ReadString(BinaryReader reader, int codePage)
    {
        string result;
        // Like WriteString, this picks its path from the code page alone, so both sides must use
        // the same value.
        if (codePage == 1200)
        {
            result = ReadUnicodeString(reader);

            ArgumentGuard.ᜁ(reader.BaseStream, 4);
        }
        else
        {
            result = ReadAnsiString(reader, codePage);
        }
        return result;
    }

    private static void WriteString(BinaryWriter writer, string value, int codePage)
    {
        if (codePage == 1200)
        {
            WriteUnicodeString(writer, value);

            ArgumentGuard.ᜁ(writer.BaseStream, 4);
        }
        else
        {
            WriteAnsiString(writer, value, codePage);
        }
    }

    /// <summary>
    /// Adds the epoch offset to convert file time units into DateTime ticks, with the result marked
    /// as UTC. Negative input throws and reports the given parameter name.
    /// </summary>
    public static DateTime FileTimeToDateTime(long value, string paramName)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(paramName);
        }
        long ticks = value + FileTimeEpochTicks;
        return new DateTime(ticks, DateTimeKind.Utc);
    }

    /// <summary>
    /// The reverse of FileTimeToDateTime: dates earlier than the epoch offset give a negative
    /// result and throw.
    /// </summary>
    public static long DateTimeToFileTime(DateTime value, string paramName)
    {
        long num = value.Ticks - FileTimeEpochTicks;
        if (num < 0)
        {
            throw new ArgumentOutOfRangeException(paramName);
        }
        return num;
    }

    /// <summary>
    /// Runs once before the class is first used, setting the format ids that Serialize compares
    /// against.
    /// </summary>
    static PropertySet() {
        int key = 1;

        SummaryInformationFormatId = new Guid(ColumnCollection.b("", key));

        DocumentSummaryFormatId = new Guid(ColumnCollection.b("", key));

        UserDefinedFormatId = new Guid(ColumnCollection.b("", key));
    }
}
