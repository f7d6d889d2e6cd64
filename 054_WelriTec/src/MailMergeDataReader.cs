/*
 * Reads a binary document's mail merge settings and its ODSO recipient and field-mapping data from
 * a shared BinaryReader into a MailMergeTarget. Load must run first, because it stores the reader,
 * file information block, recipient table and target in fields that every other method uses. It
 * then reads one mail merge section, followed by the ODSO section. Each method seeks to a position
 * or continues from the current one, so the bytes are consumed strictly in order. Nested recipient
 * and mapping records are lists of type/size entries ended by a type 0 entry.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;

internal partial class MailMergeDataReader
{
    private BinaryReader reader;
    private FileInformationBlock fileInfo;
    private MailMergeTarget target;

    internal void Load(BinaryReader binaryReader, FileInformationBlock fib, RecipientTable recipients, MailMergeTarget mergeTarget)
    {
        reader = binaryReader;
        fileInfo = fib; wkv = recipients; target = mergeTarget;
        // The style sheet section wins when its length is nonzero, and the Clx section is read
        // only as a fallback. ODSO data is read in either case.
        if (fileInfo.StyleSheet.Slot18.mtu > 0)
            ReadMailMergeData(fileInfo.StyleSheet.Slot18);
        else if (fileInfo.Clx.Slot44.mtu > 0)
            ReadMailMergeData(fileInfo.Clx.Slot44);
        ReadOdsoData();
    }
    void ReadMailMergeData(DataSection section)
    {
        int start = section.mtt, length = section.mtu;
        if (length == 0) return;
        reader.BaseStream.Position = start;
        int end = start + length;
        // Flag bit 1 marks a data source and bit 2 a header source, while bits 3-6 and 13-15 are
        // shifted down into enums. Example: flags 10 sets bits 1 and 3, so hasDataSource is true
        // and (10 & 120) >> 3 gives 1.
        int flags = reader.ReadInt16();
        bool hasDataSource = (flags & 2) != 0, hasHeaderSource = (flags & 4) != 0;
        target.mas((MailMergeMainDocumentType)((flags & 120) >> 3));
        target.mau((flags & 1024) == 0);
        target.mas((MailMergeDestination)((flags & 57344) >> 13));
        int headerIndex = reader.ReadByte(), dataIndex = reader.ReadByte();
        target.mas(reader.ReadInt32());
        // Both descriptors are always read, in order, which keeps the stream aligned even when
        // only one or neither is used. The byte indexes read above choose between them.
        var descriptors = new MergeFieldDescriptor[2];
        descriptors[0] = new MergeFieldDescriptor(reader); descriptors[1] = new MergeFieldDescriptor(reader);
        if (hasDataSource)
        {
            // Only indexes 0 and 1 are valid, and a value from ReadByte is never negative.
            if (dataIndex >= descriptors.Length)
                throw new BinaryDocException("Invalid data source index in mail merge data.");
            var dataDescriptor = descriptors[dataIndex];
            target.mas(dataDescriptor.tgn);
            target.max(wkv.hxw(dataDescriptor.tgu));
            target.mbd(dataDescriptor.tgo);
            if (target.may() == 0)
            {
                target.mat(dataDescriptor.tgs);
                target.mbd(dataDescriptor.tgt);
            }
        }
        if (hasHeaderSource)
        {
            if (headerIndex >= descriptors.Length)
                throw new BinaryDocException("Invalid header source index in mail merge data.");
            var headerDescriptor = descriptors[headerIndex];
            target.mau(wkv.hxw(headerDescriptor.tgu));
            if (target.may() == 0)
            {
                target.mau(headerDescriptor.tgs);
                target.mas(headerDescriptor.tgt);
            }
        }
        int options = reader.ReadInt16();
        target.mat((options & 1) != 0);
        // Bits 1-2 give 0..3, which the +1 shifts to 1..4. For example, options 4 yields (4 >> 1)
        // + 1 = 3.
        target.mas((MailMergeCheckErrors)(((options & 6) >> 1) + 1));
        bool flag16 = (options & 16) != 0, flag128 = (options & 128) != 0;
        target.mas(!flag16 && !flag128);
        int stringCount = reader.ReadInt16(), bitLength = reader.ReadInt16();
        target.mas(BitFieldHelper.oqw(reader, bitLength));
        if (stringCount != 0)
        {
            var strings = new StringCollection();
            // The string list is parsed from the rest of the section. It must yield at least four
            // entries, since entries 0 to 3 are indexed and entry 1 is read but discarded.
            int remaining = end - (int)reader.BaseStream.Position;
            BinaryWriterHelper.aelf(reader, (int)reader.BaseStream.Position, remaining, strings);
            target.mat(strings[0]); _ = strings[1]; target.mbd(strings[2]); target.mar(strings[3]);
        }
        // A trailing 32-bit main document type is read only if bytes remain before the section
        // end, and it overrides the value taken from the flags.
        if (reader.BaseStream.Position < end)
        {
            int documentType = reader.ReadInt32();
            target.mas((MailMergeMainDocumentType)documentType);
        }
    }
    void ReadOdsoData()
    {
        if (fileInfo.StyleSheet.Slot19.mtu == 0) return;
        reader.BaseStream.Position = fileInfo.StyleSheet.Slot19.mtt;
        int end = fileInfo.StyleSheet.Slot19.mtt + fileInfo.StyleSheet.Slot19.mtu;
        // Properties are consumed back to back until the position reaches the section end.
        while (reader.BaseStream.Position < end)
        {
            ReadOdsoProperty();
        }
    }
    void ReadOdsoProperty()
    {
        OpenOfficePropertyId id = (OpenOfficePropertyId)reader.ReadInt16();
        int length = reader.ReadInt16();
        // A 16-bit length of -1 means a 32-bit length follows. Fixed-width properties read their
        // own width, so only string, record and unknown properties use length.
        if (length == -1) length = reader.ReadInt32();
        var settings = target.mbh();
        switch (id)
        {
            case OpenOfficePropertyId.DataSourceType: settings.kcw((OdsoDataSourceType)reader.ReadInt32()); break;
            case OpenOfficePropertyId.ColumnDelimeter: settings.kcw((char)reader.ReadInt16()); break;
            case OpenOfficePropertyId.FirstRowContainsColumnNames: settings.kcw(reader.ReadInt32() != 0); break;
            case OpenOfficePropertyId.DataSource: settings.kda(ReadUnicodeString(length)); break;
            case OpenOfficePropertyId.TableName: settings.kcw(ReadUnicodeString(length)); break;
            case OpenOfficePropertyId.RecipientInfo: ReadRecipients(length); break;
            case OpenOfficePropertyId.Udl: settings.kcz(ReadUnicodeString(length)); break;
            case OpenOfficePropertyId.FieldMapInfo: ReadFieldMappings(length); break;
            default:
                ReadBlock(length); break;
        }
    }
    void ReadRecipients(int length)
    {
        // Consumes the header in this order: two skipped 16-bit values, the 32-bit record count,
        // another skipped 16-bit value, then a size with the same -1 escape to 32 bits.
        reader.ReadInt16();
        reader.ReadInt16();
        int count = reader.ReadInt32();
        reader.ReadInt16();
        int size = reader.ReadInt16();
        if (size == -1) size = reader.ReadInt32();
        int i = 0;
        while (i < count)
        {
            ReadRecipient();
            i++;
        }
    }
    void ReadRecipient()
    {
        var recipient = new OdsoRecipientData();
        while (true)
        {
            int type = reader.ReadInt16(), size = reader.ReadInt16();
            switch (type)
            {
                case 0:
                    // Type 0 ends the record, which is kept only if a hash or unique tag was seen;
                    // records with neither are dropped.
                    if (recipient.Hash != 0 || recipient.UniqueTag != null)
                    {
                        target.mbh().kde().Add(recipient);
                    }
                    return;
                case 1: recipient.Active = ReadInteger(size) != 0; break;
                case 2: recipient.Column = ReadInteger(size); break;
                case 3: recipient.Hash = reader.ReadInt32(); break;
                case 4: recipient.UniqueTag = ReadBlock(size); break;
                default: ReadBlock(size); break;
            }
        }
    }
    void ReadFieldMappings(int length)
    {
        reader.ReadInt16();
        reader.ReadInt16();
        int count = reader.ReadInt32();
        reader.ReadInt16();
        int size = reader.ReadInt16();
        if (size == -1) size = reader.ReadInt32();
        int i = 0;
        while (i < count)
        {
            // The loop position doubles as the predefined merge field name for type 3 entries.
            ReadFieldMapping(i);
            i++;
        }
    }
    void ReadFieldMapping(int index)
    {
        var mapping = new FieldMapping();
        while (true)
        {
            int type = reader.ReadInt16(), size = reader.ReadInt16();
            switch (type)
            {
                case 0:
                    if (StringHelper.gnq(mapping.adgr())) mapping.adgp(OdsoFieldMappingType.Column);
                    target.mbh().kda().acdn(mapping);
                    return;
                case 1:
                    // A type 1 entry must hold the value 1; any other value aborts the whole read.
                    if (ReadInteger(size) != 1)
                        throw new InvalidOperationException(ColumnCollection.b("", 17));
                    break;
                case 2: mapping.adgr(ReadUnicodeString(size)); break;
                case 3: ReadUnicodeString(size); mapping.adgp(MergeFieldNames.afeq((PredefinedMergeFieldName)index)); break;
                case 4: mapping.adgs(ReadInteger(size)); break;
                default: ReadBlock(size); break;
            }
        }
    }
    string ReadUnicodeString(int length)
    {
        // Decodes as UTF-16 little-endian, and length counts bytes, so 10 bytes give 5 chars.
        return Encoding.Unicode.GetString(ReadBlock(length));
    }
    byte[] ReadBlock(int count)
    {
        // Rejects negative counts and counts past the stream end. With stream length 100 and
        // position 90, a count of 12 throws while 10 succeeds.
        if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
            throw new BinaryDocException("Invalid record length in mail merge data.");
        return reader.ReadBytes(count);
    }
    int ReadInteger(int size)
    {
        switch (size)
        {
            // Only widths 1, 2 and 4 are accepted; a single byte is read unsigned and wider values
            // signed.
            case 1: return reader.ReadByte();
            case 2: return reader.ReadInt16();
            case 4: return reader.ReadInt32();
            default: throw new InvalidOperationException(ColumnCollection.b("", 10));
        }
    }
}
