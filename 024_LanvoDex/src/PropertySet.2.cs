/*
 * Reads and writes one property-set section: a header with the total size and an entry count, a
 * table of (id, offset) entries, then typed values stored at those offsets. The reading
 * constructor loads the entry table, then resolves the code page (entry 1, default 1252) and the
 * name dictionary (entry 0), and only then decodes the remaining entries into a PropertyList of
 * NamedValue items. Serialize goes the other way: it reserves room for the header, writes the
 * optional dictionary, the code page and each value while recording their offsets, then seeks back
 * and fills in the header. Code page 1200 selects UTF-16 strings; any other code page selects
 * single-byte strings in that encoding.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

internal class PropertySet {
    private const short DefaultCodePage=1252;
    private const short UnicodeCodePage=1200;
    private const int Alignment=4;
    private const int DictionaryPropertyId=0;
    private const int CodePagePropertyId=1;
    private const int FirstUserPropertyId=2;
    private const int MaxPropertyId=0x7FFFFFFF;
    private const int LocalePropertyId=-2147483648;
    private const int BehaviorPropertyId=-2147483645;

    /// <summary>
    /// Public, writable static format ids. Serialize compares formatId with UserDefinedPropertiesId
    /// to decide whether a dictionary must be written.
    /// </summary>
    public static Guid SummaryInformationId=new Guid(PdfNamedAction.b("",10));
    public static Guid DocumentSummaryInformationId=new Guid(PdfNamedAction.b("",10));
    public static Guid UserDefinedPropertiesId=new Guid(PdfNamedAction.b("",10));
    /// <summary>
    /// Fixed at construction; it decides how every string in the section is read or written.
    /// </summary>
    private readonly int codePage;
    private readonly PropertyList properties;
    private Guid formatId=Guid.Empty;

    private PropertySet(Guid formatId) {
        this.formatId=formatId;
        properties=new PropertyList();
    }

    public PropertySet(Guid formatId,int codePage) : this(formatId) {
        int messageKey=6;
        // Zero and negative code pages are rejected here; other values are not checked until
        // Encoding.GetEncoding runs while strings are being written.
        if(codePage<=0) {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("",messageKey));
        }
        this.codePage=codePage;
    }

    public PropertySet(Guid formatId,BinaryReader reader) : this(formatId) {
        long propertyId,start;

        // Entry offsets are relative to this position, so the section can start anywhere in the
        // stream.
        start=reader.BaseStream.Position;
        // Skips the section size, which Serialize writes first and which reading does not need.
        reader.ReadInt32();
        int count=reader.ReadInt32();
        // Each entry takes at least 8 bytes, so a corrupt count fails here before the loop reads
        // past the end.
        CheckCount(reader,count,8);
        ArrayList entries=new ArrayList();
        for(int c=0;c<count;c++) {
            entries.Add(new PropertyEntry(reader));
        }
        int codePageOffset;
        object codePageValue;
        short codePageNumber;
        Hashtable names;
        int dictionaryOffset;
        // Stays 1252 when there is no code page entry or its value is not a short.
        codePage=DefaultCodePage;
        codePageOffset=FindOffset(entries,CodePagePropertyId);
        if(codePageOffset!=-1) {
            reader.BaseStream.Position=start+codePageOffset;
            codePageValue=ReadValue(reader,DictionaryPropertyId);
            if(codePageValue is short) {
                codePageNumber=(short)codePageValue;
                // The mask undoes sign extension: a stored short of -535 becomes 65001, while 1200
                // stays 1200.
                codePage=codePageNumber&0xFFFF;
            }
        }
        // The dictionary is read after the code page because its names are encoded with that code
        // page.
        names=new Hashtable();
        dictionaryOffset=FindOffset(entries,DictionaryPropertyId);
        if(dictionaryOffset!=-1) {
            reader.BaseStream.Position=start+dictionaryOffset;
            ReadDictionary(reader,names,codePage);
        }
        int i;
        PropertyEntry entry;
        for(i=0;i<entries.Count;i++) {
            entry=(PropertyEntry)entries[i];
            // Only the low 28 bits of the id are kept before the range checks.
            propertyId=entry.anmm&268435455L;
            // Ids 0 and 1 are the dictionary and the code page, which were already handled above.
            if(propertyId<2L) {
                continue;
            }
            if(propertyId>MaxPropertyId) {
                continue;
            }
            reader.BaseStream.Position=start+entry.anmn;
            object value=ReadValue(reader,codePage);
            // Unknown type tags and rejected variant vectors give null, so those entries are
            // dropped instead of failing the whole read.
            if(value==null) {
                continue;
            }
            // The name is null when the dictionary has no entry for this id.
            properties.plw(new NamedValue(entry.anmm,(string)names[entry.anmm],value));
        }
    }

    public PropertyList Properties() {
        return properties;
    }

    public Guid FormatId() {
        return formatId;
    }

    public int CodePage() {
        return codePage;
    }

    /// <summary>
    /// Linear scan in which the first matching id wins; -1 tells callers that the entry is absent.
    /// </summary>
    private static int FindOffset(ArrayList entries,int propertyId) {
        int i;
        PropertyEntry entry;

        for(i=0;i<entries.Count;i++) {
            entry=(PropertyEntry)entries[i];
            if(entry.anmm==propertyId) {
                return entry.anmn;
            }
        }
        return -1;
    }

    /// <summary>
    /// The product is computed as a long, so a count such as 0x40000000 with itemSize 8 cannot
    /// overflow and is compared correctly against the remaining bytes.
    /// </summary>
    private static void CheckCount(BinaryReader reader,int count,int itemSize) {
        Stream stream=reader.BaseStream;
        if(count<0 || (long)count*itemSize>stream.Length-stream.Position) {
            throw new EndOfStreamException();
        }
    }

    public byte[] Serialize() {
        bool hasDictionary,needsDictionary;
        int i,headerSize;
        MemoryStream stream;
        BinaryWriter writer;
        ArrayList entries;
        NamedValue property;
        int j;
        PropertyEntry entry;

        stream=new MemoryStream();
        writer=new BinaryWriter(stream);
        // Reserves 8 bytes for the size and count, 8 for the code page entry and 8 for each
        // property. With 3 properties that is 40 bytes, or 48 when a dictionary entry is added.
        headerSize=16+8*properties.plv();
        if(properties.plw()) {
            needsDictionary=true;
        }
        else {
            needsDictionary=formatId.Equals(UserDefinedPropertiesId);
        }
        hasDictionary=needsDictionary;
        if(hasDictionary) {
            headerSize+=8;
        }
        // Values start right after the reserved header. Each entry records the stream position
        // just before its value is written.
        stream.Position=headerSize;
        entries=new ArrayList();
        if(hasDictionary) {
            entries.Add(new PropertyEntry(DictionaryPropertyId,(int)stream.Position));
            WriteDictionary(writer,properties,codePage);
        }
        entries.Add(new PropertyEntry(CodePagePropertyId,(int)stream.Position));
        // The code page is always stored as a short. Values above 32767 wrap to negative numbers,
        // and the reader's 0xFFFF mask restores them.
        WriteValue(writer,(short)codePage,codePage,true);
        for(i=0;i<properties.plv();i++) {
            property=properties.plv(i);
            entries.Add(new PropertyEntry(property.atra,(int)stream.Position));
            WriteValue(writer,property.atrc,codePage,true);
        }
        // Seeks back to the start and writes the full stream length, covering header and values,
        // followed by the entry table.
        stream.Position=0L;
        writer.Write((int)stream.Length);
        writer.Write(entries.Count);
        for(j=0;j<entries.Count;j++) {
            entry=(PropertyEntry)entries[j];
            entry.anmo(writer);
        }
        return stream.ToArray();
    }

    /// <summary>
    /// A duplicate id makes Hashtable.Add throw. Names that Guard.abpq rejects are skipped, but
    /// their bytes have already been consumed.
    /// </summary>
    private static void ReadDictionary(BinaryReader reader,Hashtable names,int codePage) {
        int count,id;
        string name;

        count=reader.ReadInt32();
        CheckCount(reader,count,8);
        for(int i=0;i<count;i++) {
            id=reader.ReadInt32();
            name=ReadString(reader,codePage);
            if(!Guard.abpq(name)) {
                continue;
            }
            names.Add(id,name);
        }
    }

    private static void WriteDictionary(BinaryWriter writer,PropertyList list,int codePage) {
        NamedValue property;

        writer.Write(list.plx());
        for(int i=0;i<list.plv();i++) {
            property=list.plv(i);
            if(!property.IsNameValid()) {
                continue;
            }
            writer.Write(property.atra);
            WriteString(writer,property.atrb,codePage);
        }
    }

    /// <summary>
    /// Reads a 4-byte VARENUM tag and then its payload. An unknown tag returns null and leaves the
    /// stream in the middle of the value, which is harmless because callers reposition before each
    /// entry.
    /// </summary>
    private static object ReadValue(BinaryReader reader,int codePage) {
        long ticks;
        VarEnum type;
        string text;
        int length;
        byte[] data;
        int vectorCodePage;

        type=(VarEnum)reader.ReadInt32();
        switch(type) {
            case VarEnum.VT_BOOL:
            // Any nonzero value counts as true, not only the -1 that WriteValue emits.
            return reader.ReadInt16()!=0;

            case VarEnum.VT_I2:
            return reader.ReadInt16();

            case VarEnum.VT_I4:
            return reader.ReadInt32();

            case VarEnum.VT_UI4:
            return reader.ReadUInt32();

            case VarEnum.VT_R8:
            return reader.ReadDouble();

            case VarEnum.VT_FILETIME:
            ticks=reader.ReadInt64();
            // Tick counts at or below DateTime.MinValue.Ticks, including the 0 that WriteValue
            // stores for MinValue, come back as DateTime.MinValue.
            if(ticks>DateTime.MinValue.Ticks && ticks<=DateTime.MaxValue.Ticks) {
                return ValueConverter.alvg(ticks,PdfNamedAction.b("",10));
            }
            else {
                return DateTime.MinValue;
            }

            case VarEnum.VT_LPSTR:
            return ReadAnsiString(reader,codePage);

            case VarEnum.VT_LPWSTR:
            text=ReadUnicodeString(reader);
            // Mirrors the Guard.abpm call that WriteString makes after UTF-16 strings, so reading
            // and writing stay in step.
            Guard.abpm(reader.BaseStream,4);
            return text;

            case VarEnum.VT_BLOB:
            length=reader.ReadInt32();
            CheckCount(reader,length,1);
            data=reader.ReadBytes(length);
            return data;

            case VarEnum.VT_VECTOR|VarEnum.VT_VARIANT:
            return ReadVariantVector(reader,codePage);

            case VarEnum.VT_VECTOR|VarEnum.VT_LPSTR:
            // An ANSI string vector in a 1200 section is decoded as 1252, because ReadString would
            // otherwise treat it as UTF-16.
            vectorCodePage=(codePage==1200) ? 1252 : codePage;
            return ReadStringVector(reader,vectorCodePage);

            case VarEnum.VT_VECTOR|VarEnum.VT_LPWSTR:
            return ReadStringVector(reader,codePage);
        }
        return null;
    }

    private static string[] ReadStringVector(BinaryReader reader,int codePage) {
        int count;
        string[] values;

        count=reader.ReadInt32();
        // Every string has at least a 4-byte length prefix, which sets the lower bound for this
        // count check.
        CheckCount(reader,count,4);
        values=new string[count];
        for(int i=0;i<count;i++) {
            values[i]=ReadString(reader,codePage);
        }
        return values;
    }

    private static object[] ReadVariantVector(BinaryReader reader,int codePage) {
        bool isValid;
        int count,i,j;
        object item;
        object[] values;

        count=reader.ReadInt32();
        CheckCount(reader,count,4);
        values=new object[count];
        for(i=0;i<count;i++) {
            values[i]=ReadValue(reader,codePage);
        }
        // Guard.abpl(j) decides, for each index, whether the item must be a positive int or a
        // string. A single mismatch turns the whole vector into null, and the property is then
        // dropped.
        isValid=true;
        for(j=0;j<values.Length;j++) {
            item=values[j];
            isValid&=(Guard.abpl(j)) ? (item is int && (int)item>0) : (item is string);
        }
        return (isValid) ? values : null;
    }

    /// <summary>
    /// Writes the VARENUM tag followed by the payload, in the same layouts that ReadValue decodes.
    /// </summary>
    private static void WriteValue(BinaryWriter writer,object value,int codePage,bool align) {
        bool flag;
        byte[] data;
        DateTime date;
        string[] strings;
        string text;
        object[] items;
        object item;
        int i,j;

        if(value is string) {
            // 31 is VT_LPWSTR and 30 is VT_LPSTR, matching how WriteString encodes for this code
            // page.
            writer.Write((codePage==1200) ? 31 : 30);
            WriteString(writer,(string)value,codePage);
        }
        else if(value is short) {
            writer.Write(2);
            writer.Write((short)value);
        }
        else if(value is int) {
            writer.Write(3);
            writer.Write((int)value);
        }
        else if(value is uint) {
            writer.Write(19);
            writer.Write((uint)value);
        }
        else if(value is double) {
            writer.Write(5);
            writer.Write((double)value);
        }
        else if(value is bool) {
            writer.Write(11);
            flag=(bool)value;
            // True is written as -1 and false as 0.
            writer.Write((short)((flag) ? -1 : 0));
        }
        else if(value is DateTime) {
            writer.Write(64);
            date=(DateTime)value;
            if(date==DateTime.MinValue) {
                writer.Write(0L);
            }
            else {
                writer.Write(ValueConverter.alvg(date,PdfNamedAction.b("",15)));
            }
        }
        else if(value is byte[]) {
            writer.Write(65);
            data=(byte[])value;
            writer.Write(data.Length);
            writer.Write(data);
        }
        else if(value is string[]) {
            // The VT_VECTOR flag 0x1000 combined with 31 or 30.
            writer.Write((codePage==1200) ? 4127 : 4126);
            strings=(string[])value;
            writer.Write(strings.Length);
            for(i=0;i<strings.Length;i++) {
                text=strings[i];
                WriteString(writer,text,codePage);
            }
        }
        else if(value is object[]) {
            // 4108 is VT_VECTOR with VT_VARIANT. Elements are written with align false, so no
            // padding falls between them.
            writer.Write(4108);
            items=(object[])value;
            writer.Write(items.Length);
            for(j=0;j<items.Length;j++) {
                item=items[j];
                WriteValue(writer,item,codePage,false);
            }
        }
        else {
            // Every NamedValue value must be one of the types above, or Serialize fails here.
            throw new NotSupportedException(PdfNamedAction.b("",15));
        }

        // Only top-level values are padded through Guard.abpm. Nested variant elements skip it.
        if(align) {
            Guard.abpm(writer.BaseStream,4);
        }
    }

    private static string ReadAnsiString(BinaryReader reader,int codePage) {
        int length;
        byte[] data;
        string text;

        length=reader.ReadInt32();
        // When Guard.abpl rejects the length, nothing is read and the result is an empty string.
        if(!Guard.abpl(reader,length)) {
            length=0;
        }
        data=reader.ReadBytes(length);
        text=Encoding.GetEncoding(codePage).GetString(data,0,length);
        // Drops trailing NUL characters, including the terminator that WriteAnsiString appends.
        return text.TrimEnd(new char[1]);
    }

    private static void WriteAnsiString(BinaryWriter writer,string text,int codePage) {
        // With the terminator, "abc" in 1252 becomes 4 bytes, and 4 is written as the length.
        text+='\0';
        byte[] data=Encoding.GetEncoding(codePage).GetBytes(text);
        writer.Write(data.Length);
        writer.Write(data);
    }

    private static string ReadUnicodeString(BinaryReader reader) {
        int count=reader.ReadInt32();
        CheckCount(reader,count,2);
        // The count includes the terminator. For "ab" the count is 3, so 6 bytes are read and the
        // first 4 are decoded; Math.Max turns a count of 0 into an empty string.
        int length=count*2;
        byte[] data=reader.ReadBytes(length);
        return Encoding.Unicode.GetString(data,0,Math.Max(length-2,0));
    }

    private static void WriteUnicodeString(BinaryWriter writer,string text) {
        // The count is text.Length, in UTF-16 code units, plus one for the 2-byte terminator
        // written below.
        writer.Write(text.Length+1);
        writer.Write(Encoding.Unicode.GetBytes(text));
        writer.Write((short)0);
    }

    private static string ReadString(BinaryReader reader,int codePage) {
        string text;

        // Code page 1200 means UTF-16 with a Guard.abpm call afterwards. Any other code page uses
        // a single-byte string without it.
        if(codePage==1200) {
            text=ReadUnicodeString(reader);
            Guard.abpm(reader.BaseStream,4);
        }
        else {
            text=ReadAnsiString(reader,codePage);
        }
        return text;
    }

    private static void WriteString(BinaryWriter writer,string text,int codePage) {
        if(codePage==1200) {
            WriteUnicodeString(writer,text);
            Guard.abpm(writer.BaseStream,4);
        }
        else {
            WriteAnsiString(writer,text,codePage);
        }
    }
}
