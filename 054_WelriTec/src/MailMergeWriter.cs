/*
 * Writes a mail-merge data source as binary into the given BinaryWriter in two blocks: a header of
 * bit-packed flags, two file headers and strings, then a block of typed properties with optional
 * recipient and column records. WriteMergeSource is the only entry point and must run first,
 * because it fills the fields every other method reads. It stores each block's stream offset and
 * length in the document context. Records and arrays write length placeholders that are patched
 * afterwards by seeking back, so the output stream must be seekable.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using WelriTec;


internal partial class MailMergeWriter
{
    private const int ConversionKind = 3;

    /// <summary>
    /// Size given to a file header when its matching source string is empty.
    /// </summary>
    private const int DefaultSize = 65523;

    /// <summary>
    /// Strings longer than this are cut to their first 255 characters before writing.
    /// </summary>
    private const int MaxStringLength = 255;

    /// <summary>
    /// This field and the two below are set by WriteMergeSource and read by all the writing
    /// methods.
    /// </summary>
    private ColorScheme2 mergeSource;

    private DocumentContext5 context;

    private BinaryWriter writer;

    internal void WriteMergeSource(ColorScheme2 source, DocumentContext5 documentContext, DataSourceInfo dataSource, BinaryWriter output)
    {
        // When kga() is true, nothing is written and the stored fields keep their previous values.
        if (source.kga())
        {
            return;
        }

        this.mergeSource = source;
        this.context = documentContext;
        this.ahhy = dataSource;
        this.writer = output;

        // The header's start offset is saved before it is written, and the byte count returned by
        // WriteHeader is saved as its length.
        this.context.rdm.aadp.affe = (int)this.writer.BaseStream.Position;
        this.context.rdm.aadp.afff = this.WriteHeader(true);
        this.WriteOptions();
    }

    /// <summary>
    /// Returns the number of bytes written, taken as the stream position after writing minus the
    /// position before it.
    /// </summary>
    private int WriteHeader(bool extended)
    {
        long start = this.writer.BaseStream.Position;

        bool hasPrimary = Utilities.IsNonEmptyString(this.mergeSource.kge());
        bool hasSecondary = Utilities.IsNonEmptyString(this.mergeSource.kgm());
        int flags = 0;

        // Bit 0 is always set, bits 1 and 2 mark the two strings, bits 3 to 6 hold the low four
        // bits of kgr(), bit 10 is set when kgj() is false, and kgl() fills bit 13 and up; for
        // example, primary only, kgr() of 5, kgj() true and kgl() of 0 gives 1+2+40 = 43.
        flags |= 1;
        flags |= hasPrimary ? 2 : 0;
        flags |= hasSecondary ? 4 : 0;
        flags |= ((int)this.mergeSource.kgr() & 15) << 3;
        flags |= !this.mergeSource.kgj() ? 1024 : 0;
        flags |= (int)this.mergeSource.kgl() << 13;

        // The short cast keeps only the low 16 bits of the packed value.
        this.writer.Write((short)flags);

        this.writer.Write((byte)(hasSecondary ? 1 : 0));
        this.writer.Write((byte)0);

        this.writer.Write(this.mergeSource.kgd());

        // With no primary string, this header keeps kind -1 and DefaultSize; the second header
        // defaults to kind 0 instead.
        FileHeader firstHeader = new FileHeader();

        firstHeader.adrc = (FieldKind)(-1);
        firstHeader.Size = DefaultSize;

        if (hasPrimary)
        {
            firstHeader.adrc = this.mergeSource.kgk();
            firstHeader.Size = this.ahhy.odh(3, this.mergeSource.kge());
            firstHeader.adrd = this.mergeSource.kgo();

            // Primary and adri are filled only when the kind is 0.
            if (firstHeader.adrc == 0)
            {
                firstHeader.Primary = this.mergeSource.kgt();
                firstHeader.adri = this.mergeSource.kgu();
            }
        }

        firstHeader.Write(this.writer);

        FileHeader secondHeader = new FileHeader();

        secondHeader.adrc = (FieldKind)0;
        secondHeader.Size = DefaultSize;

        if (hasSecondary)
        {
            secondHeader.adrc = this.mergeSource.kgk();
            secondHeader.Size = this.ahhy.odh(3, this.mergeSource.kgm());
            secondHeader.adrd = this.mergeSource.kgo();

            if (secondHeader.adrc == 0)
            {
                secondHeader.Primary = this.mergeSource.kgv();
                secondHeader.adri = this.mergeSource.kgw();
            }
        }

        secondHeader.Write(this.writer);

        // Bit 0 is kgi(), kgg() minus one is shifted up from bit 1, and bit 7 is set when kgp() is
        // false; kgi() true, kgg() of 3 and kgp() true gives 1 + (2 << 1) = 5.
        int options = 0;

        options |= this.mergeSource.kgi() ? 1 : 0;
        options |= ((int)this.mergeSource.kgg() - 1) << 1;
        options |= !this.mergeSource.kgp() ? 128 : 0;

        this.writer.Write((short)options);
        this.writer.Write((short)18080);

        // An empty connection string is written as a zero length with no text; otherwise the urp
        // length precedes the truncated string.
        if (!Utilities.IsNonEmptyString(this.mergeSource.kgn()))
        {
            this.writer.Write((short)0);
        }
        else
        {
            string connection = Truncate(this.mergeSource.kgn());
            this.writer.Write((short)StringCodec2.urp(connection));
            StringCodec2.uro(connection, this.writer);
        }

        {
            // The second slot is always empty, and the extended form appends a fifth empty string.
            StringCollection strings = new StringCollection();

            strings.Add(this.mergeSource.kgh());
            strings.Add("");
            strings.Add(this.mergeSource.kgq());
            strings.Add(this.mergeSource.kgf());

            if (extended)
            {
                strings.Add("");
            }

            StringListIO.qau(this.writer, strings);
        }

        // The extended form also writes kgr() as a full 32-bit value, while the flags kept only
        // its low four bits.
        if (extended)
        {
            this.writer.Write((int)this.mergeSource.kgr());
        }

        return (int)(this.writer.BaseStream.Position - start);
    }

    /// <summary>
    /// Saves this block's start offset, writes six fixed properties and then the recipient and
    /// column records, and finally stores the length as the end position minus that offset.
    /// </summary>
    private void WriteOptions()
    {
        this.context.rdm.aadq.affe = (int)this.writer.BaseStream.Position;

        MergeDataInfo info = this.mergeSource.kgs();

        this.WriteProperty(0, info.adan());
        this.WriteProperty(1, info.adal());
        this.WriteProperty(2, info.adai());
        // The casts choose the overload, so ids 16 and 18 take four value bytes and id 17 takes
        // two.
        this.WriteProperty(16, (int)info.adam());
        this.WriteProperty(17, (short)info.adah());
        this.WriteProperty(18, info.adaj() ? 1 : 0);

        this.WriteRecipients();
        this.WriteColumns();

        this.context.rdm.aadq.afff = (int)this.writer.BaseStream.Position - this.context.rdm.aadq.affe;
    }

    /// <summary>
    /// Writes nothing for an empty collection; otherwise it writes a long record with marker 21
    /// that wraps a long array of recipients.
    /// </summary>
    private void WriteRecipients()
    {
        int recordPos;

        OdsoRecipientDataCollection recipients = this.mergeSource.kgs().adak();

        if (recipients.Count == 0)
        {
            return;
        }

        {
            recordPos = this.BeginLongRecord((RecordMarker)21);
            // The record length is counted from here, so it includes the 16-byte array header; for
            // three 20-byte recipients the array length is 60 and the record length is 76.
            int recordStart = (int)this.writer.BaseStream.Position;
            int arrayPos = this.BeginLongArray(recipients.Count);

            int arrayStart = (int)this.writer.BaseStream.Position;

            foreach (OdsoRecipientData recipient in recipients)
            {
                this.WriteRecipient(recipient);
            }

            this.PatchLongLength(recordPos, recordStart);
            this.PatchLongLength(arrayPos, arrayStart);
        }
    }

    /// <summary>
    /// Only values that differ from their defaults are written: id 1 only for an inactive
    /// recipient, id 3 only for a nonzero hash, and id 4 only when the tag is not null.
    /// </summary>
    private void WriteRecipient(OdsoRecipientData recipient)
    {
        if (!recipient.Active)
        {
            this.WriteProperty(1, (byte)0);
        }

        this.WriteProperty(2, recipient.Column);

        if (recipient.Hash != 0)
        {
            this.WriteProperty(3, recipient.Hash);
        }

        if (recipient.UniqueTag != null)
        {
            this.WriteProperty(4, recipient.UniqueTag);
        }

        this.WriteTerminator();
    }

    /// <summary>
    /// Mirrors WriteRecipients with marker 22 and 16-bit length fields, so the array header is 12
    /// bytes, not 16.
    /// </summary>
    private void WriteColumns()
    {
        int recordPos;

        RecordSet columns = this.mergeSource.kgs().adao();

        if (columns.aczv() == 0)
        {
            return;
        }

        {
            recordPos = this.BeginShortRecord((RecordMarker)22);
            int recordStart = (int)this.writer.BaseStream.Position;
            int arrayPos = this.BeginShortArray(columns.aczv());

            int arrayStart = (int)this.writer.BaseStream.Position;

            foreach (ColumnRecord column in columns)
            {
                this.WriteColumn(column);
            }

            this.PatchShortLength(recordPos, recordStart);
            this.PatchShortLength(arrayPos, arrayStart);
        }
    }

    /// <summary>
    /// Modes other than 0 still write a terminator, so each column counted in the array header has
    /// an entry.
    /// </summary>
    private void WriteColumn(ColumnRecord column)
    {
        switch (column.fbe())
        {
            case (ColumnMode)0:
                this.WriteProperty(1, 1);
                this.WriteProperty(2, column.fba());
                this.WriteProperty(3, column.fbd());
                this.WriteProperty(4, column.faz());
                this.WriteTerminator();

                break;
            default:
                this.WriteTerminator();

                break;
        }
    }

    /// <summary>
    /// Writes the marker, a -1 short and a 4-byte zero placeholder, and returns the placeholder's
    /// position for PatchLongLength.
    /// </summary>
    private int BeginLongRecord(RecordMarker marker)
    {
        this.writer.Write((short)(int)marker);
        this.writer.Write((short)(-1));

        int pos = (int)this.writer.BaseStream.Position;
        this.writer.Write(0);

        return pos;
    }

    private int BeginShortRecord(RecordMarker marker)
    {
        this.writer.Write((short)(int)marker);

        int pos = (int)this.writer.BaseStream.Position;
        this.writer.Write((short)0);

        return pos;
    }

    /// <summary>
    /// Writes two shorts, the element count, two more shorts and a 4-byte placeholder whose
    /// position is returned.
    /// </summary>
    private int BeginLongArray(int count)
    {
        this.writer.Write((short)0);
        this.writer.Write((short)4);
        this.writer.Write(count);
        this.writer.Write((short)1);
        this.writer.Write((short)(-1));

        int pos = (int)this.writer.BaseStream.Position;
        this.writer.Write(0);

        return pos;
    }

    private int BeginShortArray(int count)
    {
        this.writer.Write((short)0);
        this.writer.Write((short)4);
        this.writer.Write(count);
        this.writer.Write((short)1);

        int pos = (int)this.writer.BaseStream.Position;
        this.writer.Write((short)0);

        return pos;
    }

    /// <summary>
    /// Seeks back to the placeholder, writes the bytes written since dataStart, then restores the
    /// position so later writes append.
    /// </summary>
    private void PatchLongLength(int lengthPos, int dataStart)
    {
        int current = (int)this.writer.BaseStream.Position;
        int length = current - dataStart;

        this.writer.BaseStream.Position = lengthPos;
        this.writer.Write(length);

        this.writer.BaseStream.Position = current;
    }

    private void PatchShortLength(int lengthPos, int dataStart)
    {
        int current = (int)this.writer.BaseStream.Position;
        // The short cast keeps only the low 16 bits of the length.
        short length = (short)(current - dataStart);

        this.writer.BaseStream.Position = lengthPos;
        this.writer.Write(length);

        this.writer.BaseStream.Position = current;
    }

    /// <summary>
    /// A null or empty value writes nothing at all, not even the id.
    /// </summary>
    private void WriteProperty(int id, string value)
    {
        if (!Utilities.IsNonEmptyString(value))
        {
            return;
        }

        this.writer.Write((short)id);

        value = Truncate(value);
        // The length is in UTF-16 bytes, two per character, so "abc" gives 6 and a truncated
        // string gives at most 510.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);

        this.writer.Write((short)bytes.Length);
        this.writer.Write(bytes);
    }

    private void WriteProperty(int id, int value)
    {
        this.writer.Write((short)id);
        this.writer.Write((short)4);
        this.writer.Write(value);
    }

    private void WriteProperty(int id, short value)
    {
        this.writer.Write((short)id);
        this.writer.Write((short)2);
        this.writer.Write(value);
    }

    private void WriteProperty(int id, byte value)
    {
        this.writer.Write((short)id);
        this.writer.Write((short)1);
        this.writer.Write(value);
    }

    private void WriteProperty(int id, byte[] value)
    {
        this.writer.Write((short)id);
        this.writer.Write((short)value.Length);
        this.writer.Write(value);
    }

    /// <summary>
    /// A zero id with a zero length ends a recipient or column property list.
    /// </summary>
    private void WriteTerminator()
    {
        this.writer.Write((short)0);
        this.writer.Write((short)0);
    }

    /// <summary>
    /// Callers check for a non-empty string first; a 300-character value comes back as its first
    /// 255 characters.
    /// </summary>
    private static string Truncate(string value)
    {
        return value.Length <= MaxStringLength ? value : value.Substring(0, MaxStringLength);
    }
}
