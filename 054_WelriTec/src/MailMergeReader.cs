/*
 * Reads mail merge settings from a binary document stream and hands each decoded value to a
 * MergeWriter. ReadMergeData stores the reader, context, lookup and writer in fields, picks one of
 * two merge records by non-zero length, decodes it in ReadMailMerge, then parses the ODSO property
 * range in ReadOdso. ODSO data is a run of id/length properties, and the recipient and
 * field-mapping lists inside it are nested tag/size records, each ended by tag 0. Every read moves
 * the shared reader position, so each step must consume exactly its record's bytes for the next
 * one to line up.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;
internal class MailMergeReader
{
    /// <summary>
    /// These four fields are set only by ReadMergeData, and every private method reads them, so
    /// none of the others may run before that call.
    /// </summary>
    private BinaryReader reader;
    private DocumentContext context;
    private StringLookup stringLookup;
    private MergeWriter writer;
    internal void ReadMergeData(BinaryReader reader, DocumentContext context, StringLookup stringLookup, MergeWriter writer)
    {
        this.reader = reader;
        this.context = context;
        this.stringLookup = stringLookup;
        this.writer = writer;
        // The ᝅ.jjd record wins when its length is positive, and ᝃ.ᜬ is only a fallback, so at
        // most one merge record is decoded.
        if (this.context.ᝅ.jjd.ᜁ > 0)
        {
            this.ReadMailMerge(this.context.ᝅ.jjd);
        }
        else if (this.context.ᝃ.ᜬ.ᜁ > 0)
        {
            this.ReadMailMerge(this.context.ᝃ.ᜬ);
        }
        // Runs even when neither merge record had data, because the ODSO range has its own length
        // check.
        this.ReadOdso();
    }
    /// <summary>
    /// header.lcs is used as the absolute stream offset and header.ᜁ as the byte length, and a zero
    /// length returns before the position is moved.
    /// </summary>
    private void ReadMailMerge(RecordHeader header)
    {
        int start = header.lcs;
        int length = header.ᜁ;
        if (length == 0)
        {
            return;
        }
        this.reader.BaseStream.Position = (long)start;
        // Marks the record end, which bounds the optional connection strings and the trailing
        // Int32.
        int end = start + length;
        // Bit layout example: flags 0x2016 sets bit 1 (data source) and bit 2 (header source),
        // gives (0x10 >> 3) = 2 from bits 3–6 for the main document type and (0x2000 >> 13) = 1
        // from bits 13–15 for the destination.
        int flags = this.reader.ReadInt16();
        bool hasDataSource = (flags & 2) != 0;
        bool hasHeaderSource = (flags & 4) != 0;
        this.writer.ᜀ((MailMergeMainDocumentType)((flags & 120) >> 3));
        // Passes true when bit 10 (mask 1024) is clear.
        this.writer.ᜂ((flags & 1024) == 0);
        this.writer.ᜀ((MailMergeDestination)((flags & 57344) >> 13));
        // The header source index byte comes before the data source index byte.
        int headerSourceIndex = this.reader.ReadByte();
        int dataSourceIndex = this.reader.ReadByte();
        this.writer.ᜀ(this.reader.ReadInt32());
        // Each RecipientEntry constructor reads from the same reader, so the two entries come from
        // consecutive bytes in array order.
        RecipientEntry[] entries = new RecipientEntry[]
        {
            new RecipientEntry(this.reader),
            new RecipientEntry(this.reader)
        };
        // With two entries, a flagged index must be 0 or 1; an index belonging to a source whose
        // flag is clear is never checked or used.
        if ((hasDataSource && dataSourceIndex >= entries.Length) || (hasHeaderSource && headerSourceIndex >= entries.Length))
        {
            throw new CompoundFileFormatException("Unable to parse compound file. Wrong file format.");
        }
        if (hasDataSource)
        {
            RecipientEntry dataSource = entries[dataSourceIndex];
            this.writer.ᜀ(dataSource.krp);
            this.writer.ᜄ(this.stringLookup.ᜀ(dataSource.ᜇ));
            this.writer.ᜃ(dataSource.ᜁ);
            if ((int)this.writer.ᜑ() == 0)
            {
                this.writer.ᜁ(dataSource.ᜅ);
                this.writer.ᜃ(dataSource.ᜆ);
            }
        }
        if (hasHeaderSource)
        {
            RecipientEntry headerSource = entries[headerSourceIndex];
            this.writer.ᜂ(this.stringLookup.ᜀ(headerSource.ᜇ));
            if ((int)this.writer.ᜑ() == 0)
            {
                this.writer.ᜂ(headerSource.ᜅ);
                this.writer.ᜀ(headerSource.ᜆ);
            }
        }
        int options = this.reader.ReadInt16();
        this.writer.ᜁ((options & 1) != 0);
        // Bits 1–2 give a value from 0 to 3, shifted to 1–4; for example, options 4 gives ((4 & 6)
        // >> 1) + 1 = 3.
        this.writer.ᜀ((MailMergeCheckErrors)(((options & 6) >> 1) + 1));
        bool option16 = (options & 16) != 0;
        bool option128 = (options & 128) != 0;
        // Passes true only when both bit 4 and bit 7 are clear.
        this.writer.ᜀ(!option16 && !option128);
        int connectionFlag = this.reader.ReadInt16();
        int queryLength = this.reader.ReadInt16();
        this.writer.ᜀ(StreamReadUtil.ᜃ(this.reader, queryLength));
        // The connection strings fill whatever is left of the record; indexes 0, 2 and 3 are read,
        // so the helper must yield at least four strings.
        if (connectionFlag != 0)
        {
            StringCollection strings = new StringCollection();
            int remaining = end - (int)this.reader.BaseStream.Position;
            sprΈ.ᜀ(this.reader, (int)this.reader.BaseStream.Position, remaining, strings);
            this.writer.ᜁ(strings[0]);
            this.writer.ᜃ(strings[2]);
            this.writer.ᜅ(strings[3]);
        }
        // The trailing Int32 is present only if bytes remain before the record end, and it is
        // passed to the same writer method already called with the type from the flag bits.
        if (this.reader.BaseStream.Position < end)
        {
            this.writer.ᜀ((MailMergeMainDocumentType)this.reader.ReadInt32());
        }
    }
    private void ReadOdso()
    {
        if (this.context.ᝅ.jje.ᜁ == 0)
        {
            return;
        }
        // Positions the stream at the start of the ODSO range, whose length the check above
        // required to be non-zero.
        this.reader.BaseStream.Position = this.context.ᝅ.jje.lcs;
        int end = this.context.ᝅ.jje.lcs + this.context.ᝅ.jje.ᜁ;

        // The loop ends only when the position reaches or passes the range end, which relies on
        // each property call stopping exactly at the next property header.
        while (this.reader.BaseStream.Position < end)
        {
            this.ReadOdsoProperty();
        }
    }
    private void ReadOdsoProperty()
    {
        // A property is a 16-bit id and a 16-bit length, and a length of -1 (0xFFFF) means the
        // real length follows as a 32-bit value.
        OpenOfficePropertyId propertyId = (OpenOfficePropertyId)this.reader.ReadInt16();
        int length = this.reader.ReadInt16();
        if (length == -1)
        {
            length = this.reader.ReadInt32();
        }
        DataSourceSettings settings = this.writer.egb();
        switch (propertyId)
        {
            case OpenOfficePropertyId.DataSource:
                {
                    settings.ᜂ(this.ReadUnicodeString(length));
                    return;
                }
            case OpenOfficePropertyId.DataSourceType:
                {
                    settings.ᜀ((OdsoDataSourceType)this.reader.ReadInt32());
                    return;
                }
            case OpenOfficePropertyId.ColumnDelimeter:
                {
                    settings.ᜀ((char)this.reader.ReadInt16());
                    return;
                }
            case OpenOfficePropertyId.FirstRowContainsColumnNames:
                {
                    settings.ᜀ(this.reader.ReadInt32() != 0);
                    return;
                }
            case OpenOfficePropertyId.Udl:
                {
                    settings.ᜁ(this.ReadUnicodeString(length));
                    return;
                }
            case OpenOfficePropertyId.TableName:
                {
                    settings.ᜀ(this.ReadUnicodeString(length));
                    return;
                }
            case OpenOfficePropertyId.RecipientInfo:
                {
                    this.ReadRecipients(length);
                    return;
                }
            case OpenOfficePropertyId.FieldMapInfo:
                {
                    this.ReadFieldMappings(length);
                    return;
                }
        }
        // Only ids without a case reach this line; known ids return after reading their own
        // payload, and unknown payloads are skipped by their declared length.
        this.reader.ReadBytes(length);
    }
    /// <summary>
    /// Skips a header of two shorts, reads a 32-bit count, then skips one short and a size field
    /// with the same -1 escape to 32 bits; the length argument is not used.
    /// </summary>
    private void ReadRecipients(int length)
    {
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        int count = this.reader.ReadInt32();
        this.reader.ReadInt16();
        int size = this.reader.ReadInt16();
        if (size == -1)
        {
            this.reader.ReadInt32();
        }
        for (int i = 0; i < count; i++)
        {
            this.ReadRecipient();
        }
    }
    /// <summary>
    /// Reads tag/size pairs into one recipient until tag 0, and unknown tags are skipped by their
    /// size.
    /// </summary>
    private void ReadRecipient()
    {
        OdsoRecipientData recipient = new OdsoRecipientData();
        while (true)
        {
            int tag = this.reader.ReadInt16();
            int size = this.reader.ReadInt16();
            switch (tag)
            {
                case 0:
                    {
                        // A recipient with neither a hash nor a unique tag is dropped rather than
                        // added to the writer's list.
                        if (recipient.Hash != 0 || recipient.UniqueTag != null)
                        {
                            this.writer.egb().ᜈ().Add(recipient);
                        }
                        return;
                    }
                case 1:
                    {
                        recipient.Active = this.ReadSizedInt(size) != 0;
                        break;
                    }
                case 2:
                    {
                        recipient.Column = this.ReadSizedInt(size);
                        break;
                    }
                case 3:
                    {
                        // Always reads four bytes, whatever size says.
                        recipient.Hash = this.reader.ReadInt32();
                        break;
                    }
                case 4:
                    {
                        recipient.UniqueTag = this.reader.ReadBytes(size);
                        break;
                    }
                default:
                    {
                        this.reader.ReadBytes(size);
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Uses the same header layout as ReadRecipients, then reads count field mappings and passes
    /// each its position.
    /// </summary>
    private void ReadFieldMappings(int length)
    {
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        int count = this.reader.ReadInt32();
        this.reader.ReadInt16();
        int size = this.reader.ReadInt16();
        if (size == -1)
        {
            this.reader.ReadInt32();
        }
        for (int i = 0; i < count; i++)
        {
            this.ReadFieldMapping(i);
        }
    }
    private void ReadFieldMapping(int index)
    {
        // Reads tag/size pairs until tag 0, then hands the mapping to the writer's list.
        sprḉ mapping = new sprḉ();
        while (true)
        {
            int tag = this.reader.ReadInt16();
            int size = this.reader.ReadInt16();
            switch (tag)
            {
                case 0:
                    {
                        // Before the mapping is stored, its type is set to Column when the
                        // BinaryWriterHelper.ᜋ test on mapping.ᜁ() holds.
                        if (BinaryWriterHelper.ᜋ(mapping.ᜁ()))
                        {
                            mapping.ᜀ(OdsoFieldMappingType.Column);
                        }
                        this.writer.egb().ᜂ().ᜀ(mapping);
                        return;
                    }
                case 1:
                    {
                        // Tag 1 must hold the value 1, and any other value aborts parsing with an
                        // exception.
                        if (this.ReadSizedInt(size) != 1)
                        {
                            throw new InvalidOperationException(BookmarkStart.b("󠄠󠅔󠇈󠅴󠆚󠄒󠄫󠄱󠄨󠄲󠄐󠄪󠄴󠅦󠄺󠆨󠃏󠃌󠅞󠅊󠆆󠅌󠃅󠃫󠄨󠄲󠄩󠄳󠅕󠆇󠇉󠅹󠆒󠅌󠅘󠅊󠆆󠆘󠆔󠅇󠆙󠆚󠇃󠆍󠅌󠅘󠅊󠆆 󠃅󠄤󠅔󠄮󠄤󠅕󠅘󠄱󠄱󠅅󠃮󠄽󠅧󠄢󠄢󠆙󠄢󠄳󠇝󠅸󠆌󠆓", 12));
                        }
                        break;
                    }
                case 2:
                    {
                        mapping.ᜁ(this.ReadUnicodeString(size));
                        break;
                    }
                case 3:
                    {
                        // The stored name is read only to advance the stream; the name used comes
                        // from the predefined field at this mapping's list position, so mapping 0
                        // gets PredefinedMergeFieldName value 0.
                        this.ReadUnicodeString(size);
                        mapping.ᜀ(MergeFieldNames.ᜀ((PredefinedMergeFieldName)index));
                        break;
                    }
                case 4:
                    {
                        mapping.ᜂ(this.ReadSizedInt(size));
                        break;
                    }
                default:
                    {
                        this.reader.ReadBytes(size);
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// The length is in bytes of UTF-16 little-endian text, so 10 bytes give 5 characters.
    /// </summary>
    private string ReadUnicodeString(int length)
    {
        return Encoding.Unicode.GetString(this.reader.ReadBytes(length));
    }
    /// <summary>
    /// Reads an integer whose width is the record's size field, and sizes other than 1, 2 or 4
    /// throw.
    /// </summary>
    private int ReadSizedInt(int size)
    {
        switch (size)
        {
            case 1:
                {
                    // A 1-byte value is unsigned while a 2-byte value is signed, so 0xFF gives 255
                    // but 0xFFFF gives -1.
                    return (int)this.reader.ReadByte();
                }
            case 2:
                {
                    return (int)this.reader.ReadInt16();
                }
            case 4:
                {
                    return this.reader.ReadInt32();
                }
        }
        throw new InvalidOperationException(BookmarkStart.b("", 7));
    }
}
