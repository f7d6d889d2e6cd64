/*
 * Fills a MailMergeDescriptor from a binary document in two stages. First it reads a fixed-layout
 * mail merge block: flags, two source entries, options, a description and an optional string list,
 * taking the extended block over the base one. Then it reads a sequence of id/size property
 * records from the office data block into the descriptor's Options, including nested recipient and
 * field-mapping lists. The reader, file info and string table are stored in fields so the helpers
 * share one stream position. Each record reader must consume exactly its bytes, or the following
 * records are misread.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// Parses Mail merge field and information data.
/// </summary>
internal class OdsoPropertyParser
{
    private BinaryReader reader;
    private DocumentFileInfo fileInfo;
    private StringTable strings;
    private MailMergeDescriptor mailMerge;

    internal void Parse(BinaryReader reader, DocumentFileInfo fileInfo, StringTable strings, MailMergeDescriptor mailMerge)
    {
        this.reader = reader;
        this.fileInfo = fileInfo;
        this.strings = strings;
        this.mailMerge = mailMerge;
        // Only one mail merge block is parsed: the extended block if it is non-empty, otherwise
        // the base block. The office data is parsed in either case.
        if (this.fileInfo.ExtendedBlocks.MailMergeBlock.Length > 0)
        {
            ParseMailMerge(this.fileInfo.ExtendedBlocks.MailMergeBlock);
        }
        else if (this.fileInfo.BaseBlocks.MailMergeBlock.Length > 0)
        {
            ParseMailMerge(this.fileInfo.BaseBlocks.MailMergeBlock);
        }

        ParseOfficeData();
    }

    /// <summary>
    /// Parse MailMerge main settings
    /// </summary>
    /// <param name="block">GPd Info</param>
    private void ParseMailMerge(FileBlockInfo block)
    {
        var start = block.Offset;
        var length = block.Length;
        if (length == 0)
        {
            return;
        }
        // Seeks to an absolute offset. Later reads compare the position against end = Offset +
        // Length.
        this.reader.BaseStream.Position = start;
        var end = start + length;

        // Bit 2 marks a data source and bit 4 a header source. Mask 120 shifted by 3 gives a
        // document type from 0 to 15. A clear bit 1024 means enabled, and mask 57344 shifted by 13
        // gives a destination from 0 to 7. For example, flags 8210 give a data source, type 2,
        // enabled and destination 1.
        var flags = this.reader.ReadInt16();
        var hasDataSource = (flags & 2) != 0;
        var hasHeaderSource = (flags & 4) != 0;
        this.mailMerge.MainDocumentType = (MailMergeMainDocumentType)((flags & 120) >> 3);
        this.mailMerge.IsEnabled = (flags & 1024) == 0;
        this.mailMerge.Destination = (MailMergeDestination)((flags & 57344) >> 13);

        var headerIndex = this.reader.ReadByte();
        var dataIndex = this.reader.ReadByte();
        this.mailMerge.StartRecord = this.reader.ReadInt32();
        // Both entries are always read, whatever the flags, so the stream ends up after them
        // before the options are read.
        var entries = new MergeDataEntry[]
        {
            new MergeDataEntry(this.reader),
            new MergeDataEntry(this.reader)
        };

        if (hasDataSource)
        {
            // Each index must be 0 or 1 to select one of the two entries. Any higher value throws.
            if (dataIndex >= entries.Length)
            {
                throw new InvalidOperationException("Unexpected GPD element");
            }
            var dataEntry = entries[dataIndex];
            this.mailMerge.DataType = dataEntry.DataType;
            this.mailMerge.SourcePath = this.strings.GetString(dataEntry.NameIndex);
            this.mailMerge.IsSuppressed = dataEntry.IsSuppressed;
            if (this.mailMerge.DataType == MailMergeDataType.TextFile)
            {
                this.mailMerge.LegacyFirstFieldSeparator = dataEntry.FieldSeparator;
                this.mailMerge.LegacyFirstRecordSeparator = dataEntry.RecordSeparator;
            }
        }

        if (hasHeaderSource)
        {
            if (headerIndex >= entries.Length)
            {
                throw new InvalidOperationException("Unexpected GPD element");
            }
            var headerEntry = entries[headerIndex];
            this.mailMerge.Title = this.strings.GetString(headerEntry.NameIndex);
            // This test uses the DataType set by the data branch above. Without a data source, it
            // sees whatever value the descriptor already held.
            if (this.mailMerge.DataType == MailMergeDataType.TextFile)
            {
                this.mailMerge.LegacySecondFieldSeparator = headerEntry.FieldSeparator;
                this.mailMerge.LegacySecondRecordSeparator = headerEntry.RecordSeparator;
            }
        }

        var options = this.reader.ReadInt16();
        this.mailMerge.IsUpdating = (options & 1) != 0;
        // Mask 6 shifted by 1 gives 0 to 3, and adding 1 maps it to 1 to 4. For example, options 4
        // gives 3.
        this.mailMerge.CheckErrors = (MailMergeCheckErrors)(((options & 6) >> 1) + 1);
        var firstLockFlag = (options & 16) != 0;
        var secondLockFlag = (options & 128) != 0;
        // The descriptor is locked only when both bit 16 and bit 128 are clear.
        this.mailMerge.IsLocked = !firstLockFlag && !secondLockFlag;

        var hasStrings = this.reader.ReadInt16();
        // The description length is read and consumed even when hasStrings is zero, so the
        // trailing fields stay aligned.
        var descriptionLength = this.reader.ReadInt16();
        this.mailMerge.Description = StringCodec.ReadUnicodeChars(this.reader, descriptionLength);
        if (hasStrings != 0)
        {
            var values = new StringCollection();
            // The string list may use every byte left up to the end of the block. Entries 0, 2 and
            // 3 become the file name, prefix and query.
            var remaining = end - (int)this.reader.BaseStream.Position;
            StringListRecord.ReadFrom(this.reader, (int)this.reader.BaseStream.Position, remaining, values);
            this.mailMerge.FileName = values[0];
            this.mailMerge.Prefix = values[2];
            this.mailMerge.Query = values[3];
        }

        // A trailing int32, when present, replaces the document type decoded from the flags.
        if (this.reader.BaseStream.Position < end)
        {
            var documentType = this.reader.ReadInt32();
            this.mailMerge.MainDocumentType = (MailMergeMainDocumentType)documentType;
        }
    }

    /// <summary>
    /// Parse GPd_OfficeData property
    /// </summary>
    private void ParseOfficeData()
    {
        if (this.fileInfo.ExtendedBlocks.OfficeDataBlock.Length != 0)
        {
            this.reader.BaseStream.Position = this.fileInfo.ExtendedBlocks.OfficeDataBlock.Offset;
            var end = this.fileInfo.ExtendedBlocks.OfficeDataBlock.Offset + this.fileInfo.ExtendedBlocks.OfficeDataBlock.Length;
            // Records are read back to back until the position reaches the end of the block.
            while (this.reader.BaseStream.Position < end)
            {
                ParseProperty();
            }
        }
    }

    /// <summary>
    /// Parse OpenOffice_GPd_Property.
    /// </summary>
    private void ParseProperty()
    {
        var id = (OpenOfficePropertyId)this.reader.ReadInt16();
        // A 16-bit size of -1 means the real size follows as an int32.
        int size = this.reader.ReadInt16();
        if (size == -1)
        {
            size = this.reader.ReadInt32();
        }
        var settings = this.mailMerge.Options;
        switch (id)
        {
            case OpenOfficePropertyId.ColumnDelimeter:
                // Some cases read a fixed width instead of size: two bytes here, and four for the
                // source type and the first-row flag. Unknown ids, filter, sort and step are
                // skipped by size.
                settings.Delimiter = (char)this.reader.ReadInt16();
                break;
            case OpenOfficePropertyId.DataSource:
                settings.SourcePath = this.ReadUnicodeString(size);
                break;
            case OpenOfficePropertyId.RecipientInfo:
                this.ParseRecipients(size);
                break;
            case OpenOfficePropertyId.Udl:
                settings.SourceQuery = this.ReadUnicodeString(size);
                break;
            case OpenOfficePropertyId.DataSourceType:
                settings.SourceType = (OdsoDataSourceType)this.reader.ReadInt32();
                break;
            case OpenOfficePropertyId.TableName:
                settings.SourceTable = this.ReadUnicodeString(size);
                break;
            case OpenOfficePropertyId.FieldMapInfo:
                this.ParseFieldMappings(size);
                break;
            case OpenOfficePropertyId.FirstRowContainsColumnNames:
                settings.IsActive = this.reader.ReadInt32() != 0;
                break;
            case OpenOfficePropertyId.Filter:
            case OpenOfficePropertyId.Sort:
            case OpenOfficePropertyId.Step:
            default:
                this.ReadBlock(size);
                break;
        }
    }

    /// <summary>
    /// Parse recipient data
    /// </summary>
    private void ParseRecipients(int size)
    {
        // Two int16 values are skipped, then the count, another int16 and a length with the same
        // -1 escape are read. The loop runs on count alone.
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        var count = this.reader.ReadInt32();
        this.reader.ReadInt16();
        int length = this.reader.ReadInt16();
        if (length == -1)
        {
            length = this.reader.ReadInt32();
        }
        for (var i = 0; i < count; i++)
        {
            this.ParseRecipient();
        }
    }

    private void ParseRecipient()
    {
        var recipient = new OdsoRecipientData();
        // Sub-records are id/size pairs read until id 0. The hash is always read as four bytes,
        // whatever its size field says.
        while (true)
        {
            int id = this.reader.ReadInt16();
            int size = this.reader.ReadInt16();
            switch (id)
            {
                case 0:
                    // A recipient is added only if it has a non-zero hash or a unique tag.
                    // Otherwise it is dropped.
                    if (recipient.Hash != 0 || recipient.UniqueTag != null)
                    {
                        this.mailMerge.Options.Recipients.Add(recipient);
                    }
                    return;
                case 1:
                    recipient.Active = this.ReadValue(size) != 0;
                    break;
                case 2:
                    recipient.Column = this.ReadValue(size);
                    break;
                case 3:
                    recipient.Hash = this.reader.ReadInt32();
                    break;
                case 4:
                    recipient.UniqueTag = this.ReadBlock(size);
                    break;
                default:
                    this.ReadBlock(size);
                    break;
            }
        }
    }

    private void ParseFieldMappings(int size)
    {
        this.reader.ReadInt16();
        this.reader.ReadInt16();
        var count = this.reader.ReadInt32();
        this.reader.ReadInt16();
        int length = this.reader.ReadInt16();
        if (length == -1)
        {
            length = this.reader.ReadInt32();
        }
        for (var i = 0; i < count; i++)
        {
            this.ParseFieldMapping(i);
        }
    }

    /// <summary>
    /// FieldMapping
    /// </summary>
    private void ParseFieldMapping(int index)
    {
        var mapping = new MailMergeOptions();
        while (true)
        {
            int id = this.reader.ReadInt16();
            int size = this.reader.ReadInt16();
            switch (id)
            {
                case 0:
                    // When a mapping ends, non-empty secondary text marks it as a column mapping.
                    // It is added in every case.
                    if (CommonHelper.IsNotNullOrEmpty(mapping.GetSecondaryText()))
                    {
                        mapping.SetMappingType(OdsoFieldMappingType.Column);
                    }
                    this.mailMerge.Options.FieldMappings.Add(mapping);
                    return;
                case 1:
                    // Sub-record 1 must hold the value 1, or parsing stops with an exception.
                    if (this.ReadValue(size) != 1)
                    {
                        throw new InvalidOperationException("Exceptional case occured");
                    }
                    break;
                case 2:
                    mapping.SetSecondaryText(this.ReadUnicodeString(size));
                    break;
                case 3:
                    // The stored text is consumed but not kept. The primary text is the predefined
                    // merge field name at this mapping's position in the list.
                    this.ReadUnicodeString(size);
                    mapping.SetPrimaryText(MergeFieldNameMap.GetName((PredefinedMergeFieldName)index));
                    break;
                case 4:
                    mapping.SetIndexUnchecked(this.ReadValue(size));
                    break;
                default:
                    this.ReadBlock(size);
                    break;
            }
        }
    }

    private string ReadUnicodeString(int length)
    {
        return System.Text.Encoding.Unicode.GetString(this.ReadBlock(length));
    }

    private byte[] ReadBlock(int size)
    {
        // A size past the end of the stream is clamped to the bytes left. For example, 10 bytes
        // left and size 16 reads 10.
        long remaining = this.reader.BaseStream.Length - this.reader.BaseStream.Position;
        if (size > remaining)
        {
            size = (int)Math.Max(remaining, 0L);
        }
        return this.reader.ReadBytes(size);
    }

    private int ReadValue(int size)
    {
        // A one-byte value is unsigned, while two- and four-byte values are signed. Any other size
        // throws.
        switch (size)
        {
            case 1:
                return this.reader.ReadByte();
            case 2:
                return this.reader.ReadInt16();
            case 4:
                return this.reader.ReadInt32();
            default:
                throw new InvalidOperationException("Exceptional case occured");
        }
    }
}
