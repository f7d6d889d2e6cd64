using System;
using System.Text;
using System.Collections.Specialized;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// Writes the mail merge settings of a document, with its recipient and field mapping data, to the binary document stream.
/// </summary>
internal class RecipientDataWriter
{
    private const int DEOLV = 3;
    private const int DEONLV = 0xfff3;

    private const int DEODLV = 255;
    /// <summary>
    /// Holds Save's arguments so every other method can read them, which means the private writers
    /// only work after Save has stored them.
    /// </summary>
    private TOSimpleMailMerge mailmerge;
    private TOWriteStream tableStream;
    private StringTable stringTable;
    private BinaryWriter writer;

    /// <summary>
    /// When IsUnbound is true, nothing is written and the blob descriptors are left untouched.
    /// Otherwise the method writes two consecutive blocks, the ODSO data and then the property
    /// blob. Each block takes its offset from the writer's current position, so the caller must
    /// position the stream where the data belongs.
    /// </summary>
    internal void Save(TOSimpleMailMerge mailmerge, TOWriteStream tableStream, StringTable stringTable, BinaryWriter writer)
    {
        if (mailmerge.IsUnbound())
            return;

        this.mailmerge = mailmerge;
        this.tableStream = tableStream;
        this.stringTable = stringTable;
        this.writer = writer;

        // The offset is recorded before writing, so the length that WriteOdsoString returns covers
        // exactly the bytes that start here.
        this.tableStream.fibRgFcLcbBlob.mailMergeData.Offset = (int)this.writer.BaseStream.Position;
        this.tableStream.fibRgFcLcbBlob.mailMergeData.Length = WriteOdsoString(
            true);

        WriteVVVBlob();
    }

    /// <summary>
    /// Returns the number of bytes written, measured as the difference between stream positions.
    /// When hasGuid is true, an extra empty string and a trailing int are added.
    /// </summary>
    private int WriteOdsoString(bool hasGuid)
    {
        int startPos = (int)writer.BaseStream.Position;
        bool hasSource = CommonHelper.IsNotNullOrEmpty(mailmerge.SourcePath());
        bool hasQuery = CommonHelper.IsNotNullOrEmpty(mailmerge.Title());
        // Bit layout: bit 0 is always set, bit 1 means a source path is present, bit 2 means a
        // title is present, bits 3-6 hold the main document type, bit 10 means disabled, and the
        // destination starts at bit 13. Example: source present, no title, type 2, enabled,
        // destination 1 gives 1|2|16|8192 = 8211.
        int flags = 0;

        flags |= 1;
        flags |= hasSource ? 0x02 : 0;
        flags |= hasQuery ? 0x04 : 0;
        // The mask keeps the type within bits 3-6, so a type above 15 loses its high bits instead
        // of reaching bit 7.
        flags |= (((int)mailmerge.MainDocumentType()) & 0x0F) << 3;
        flags |= !mailmerge.IsEnabled() ? 0x400 : 0;
        // The destination is not masked, and the ushort cast below keeps only bits 0-15, so only
        // destinations 0-7 survive intact. For example, destination 3 becomes 0x6000.
        flags |= ((int)mailmerge.Destination()) << 13;

        writer.Write((ushort)flags);
        writer.Write((byte)(hasQuery ? 1 : 0));
        writer.Write((byte)0);
        writer.Write(mailmerge.StartRecord());

        // With no source path, the entry keeps the None type and the fixed text index. Otherwise
        // the path goes into the string table under kind 3 and the returned index is stored.
        // Separators are copied only for text-file sources.
        MergeDataEntry propSource = new MergeDataEntry();
        propSource.DataType = MailMergeDataType.None;
        propSource.TextIndex = 0xfff3;
        if (hasSource)
        {
            propSource.DataType = mailmerge.DataType();
            propSource.TextIndex = stringTable.Add(3, mailmerge.SourcePath());
            propSource.Suppressed = mailmerge.IsSuppressed();
            if (propSource.DataType == MailMergeDataType.TextFile)
            {
                propSource.FieldSeparator = mailmerge.LegacyFirstFieldSeparator();
                propSource.RecordSeparator = mailmerge.LegacyFirstRecordSeparator();
            }
        }
        propSource.Write(writer);

        // Built the same way as the source entry, but from Title and the second pair of
        // separators.
        MergeDataEntry propActiveRecord = new MergeDataEntry();
        propActiveRecord.DataType = MailMergeDataType.None;
        propActiveRecord.TextIndex = 0xfff3;
        if (hasQuery)
        {
            propActiveRecord.DataType = mailmerge.DataType();
            propActiveRecord.TextIndex = stringTable.Add(3, mailmerge.Title());
            propActiveRecord.Suppressed = mailmerge.IsSuppressed();
            if (propActiveRecord.DataType == MailMergeDataType.TextFile)
            {
                propActiveRecord.FieldSeparator = mailmerge.LegacySecondFieldSeparator();
                propActiveRecord.RecordSeparator = mailmerge.LegacySecondRecordSeparator();
            }
        }
        propActiveRecord.Write(writer);

        int flags2 = 0;
        flags2 |= mailmerge.IsUpdating() ? 0x1 : 0;
        // The CheckErrors value is lowered by one before being shifted to bit 1. For example, a
        // value of 3 gives 2<<1 = 4.
        flags2 |= (((int)mailmerge.CheckErrors()) - 1) << 1;
        flags2 |= !mailmerge.IsLocked() ? 0x80 : 0;
        writer.Write((ushort)flags2);
        writer.Write((ushort)18080);

        // The description is capped at 255 characters and written as a 16-bit byte count followed
        // by UTF-16 bytes. A 300-character description becomes 255 characters with a count of 510.
        // An empty description writes only a zero count.
        if (CommonHelper.IsNotNullOrEmpty(mailmerge.Description()))
        {
            string name = CheckStringLengthForOdso(mailmerge.Description());
            writer.Write((short)StringCodec.GetUnicodeByteCount(name));
            StringCodec.WriteUnicodeBytes(name, writer);
        }
        else
        {
            writer.Write((ushort)0);
        }

        // OdsoConnectionRecord.WriteTo receives the strings in this fixed order: file name, empty,
        // prefix, query, and an extra empty string only when hasGuid is true.
        StringCollection strings = new StringCollection();
        strings.Add(mailmerge.FileName());
        strings.Add("");
        strings.Add(mailmerge.Prefix());
        strings.Add(mailmerge.Query());
        if (hasGuid)
        {
            strings.Add("");
        }

        OdsoConnectionRecord.WriteTo(writer, strings);

        if (hasGuid)
        {
            writer.Write((int)mailmerge.MainDocumentType());
        }

        return (int)writer.BaseStream.Position - startPos;
    }

    /// <summary>
    /// Writes tagged values, each as a ushort tag, a ushort payload size, and the payload. The
    /// length is computed after the recipient and field arrays, so both arrays fall inside
    /// mailMergeProperties.
    /// </summary>
    private void WriteVVVBlob()
    {
        this.tableStream.fibRgFcLcbBlob.mailMergeProperties.Offset = (int)this.writer.BaseStream.Position;
        MailMergeSettings info = mailmerge.Options();
        this.WriteETV(0, info.SourceQuery());
        this.WriteETV(1, info.SourceTable());
        this.WriteETV(2, info.DataSource());
        // The casts choose the overload: SourceType is written as 4 bytes and Delimiter as 2.
        this.WriteETV(16, (int)info.SourceType());
        this.WriteETV(17, (short)info.Delimiter());
        // Unlike the string values, which are dropped when empty, the active flag is always
        // written, as int 1 or 0.
        int value = 0;

        if (info.IsActive())
        {
            value = 1;
        }

        this.WriteETV(18, value);
        this.WriteMainDocumentRecipientArray();
        this.WriteMainDocumentFieldArray();
        this.tableStream.fibRgFcLcbBlob.mailMergeProperties.Length = (int)(this.writer.BaseStream.Position - this.tableStream.fibRgFcLcbBlob.mailMergeProperties.Offset);
    }

    /// <summary>
    /// Writes nothing when there are no recipients. An outer header and an inner count header each
    /// reserve a 4-byte length, and both are back-patched after the records. The outer length also
    /// includes the 16-byte inner header: 20 bytes of records give an outer length of 36 and an
    /// inner length of 20.
    /// </summary>
    private void WriteMainDocumentRecipientArray()
    {
        OdsoRecipientDataCollection recipients = mailmerge.Options().Recipients();
        if (recipients.Count == 0)
            return;

        int recipArray = WriteLengthOffsetOdsoArrayProperty(OpenOfficePropertyId.RecipientInfo);
        int recipArrayValuesStart = (int)writer.BaseStream.Position;

        int recipCount = WriteLengthOffsetOdsoArrayProperty(recipients.Count);
        int recipInfoInnerOffsetStart = (int)writer.BaseStream.Position;

        foreach (OdsoRecipientData recipient in recipients)
        {
            WriteRecipientInfo(recipient);
        }

        LengthOffsetOdsoArrayPropertyFinish(recipArray, recipArrayValuesStart);
        LengthOffsetOdsoArrayPropertyFinish(recipCount, recipInfoInnerOffsetStart);
    }

    /// <summary>
    /// Each recipient is one record ending in a zero tag/size pair. Tag 1 appears only for inactive
    /// recipients, tag 3 only for a nonzero hash, and tag 4 only for a non-null tag.
    /// </summary>
    private void WriteRecipientInfo(OdsoRecipientData recipInfo)
    {
        if (!recipInfo.Active)
        {
            WriteETV(1, (byte)0);
        }

        WriteETV(2, recipInfo.Column);

        if (recipInfo.Hash != 0)
        {
            WriteETV(3, recipInfo.Hash);
        }

        if (recipInfo.UniqueTag != null)
        {
            WriteETV(4, recipInfo.UniqueTag);
        }

        WriteETVWithStartEnd();
    }

    /// <summary>
    /// Mirrors the recipient array, but every length is a 16-bit field. The outer length exceeds
    /// the inner length by the 12-byte inner header.
    /// </summary>
    private void WriteMainDocumentFieldArray()
    {
        FieldMappingCollection fieldMaps = mailmerge.Options().FieldMappings();
        if (fieldMaps.GetCount() == 0)
            return;
        // Start <FieldMapData[]> element
        int fieldArray = WriteShortBasedOdsoArrayProperty(OpenOfficePropertyId.FieldMapInfo);
        int fieldArrayValuesStart = (int)writer.BaseStream.Position;

        int fieldMapCount = WriteShortBasedOdsoArrayProperty(fieldMaps.GetCount());
        int fieldMapInnerOffsetStart = (int)writer.BaseStream.Position;

        foreach (MailMergeOptions fieldData in fieldMaps)
        {
            WriteFieldInfo(fieldData);
        }

        ShortBasedOdsoArrayPropertyFinish(fieldArray, fieldArrayValuesStart);
        ShortBasedOdsoArrayPropertyFinish(fieldMapCount, fieldMapInnerOffsetStart);
    }

    /// <summary>
    /// Only Column mappings carry data: tag 1 holds 1, tag 2 the secondary text, tag 3 the primary
    /// text, and tag 4 the index. Every other type still writes a terminator, so each mapping
    /// yields exactly one record.
    /// </summary>
    private void WriteFieldInfo(MailMergeOptions field)
    {
        switch (field.GetMappingType())
        {
            case OdsoFieldMappingType.Column:
                WriteETV(1, 1);
                WriteETV(2, field.GetSecondaryText());
                WriteETV(3, field.GetPrimaryText());
                WriteETV(4, field.GetIndex());
                WriteETVWithStartEnd();
                break;
            case OdsoFieldMappingType.Null:
            default:
                WriteETVWithStartEnd();
                break;
        }
    }

    /// <summary>
    /// Writes the tag, the 0xffff marker and a zero length, and returns the length's position for
    /// LengthOffsetOdsoArrayPropertyFinish.
    /// </summary>
    private int WriteLengthOffsetOdsoArrayProperty(
        OpenOfficePropertyId tag)
    {
        writer.Write((ushort)tag);
        writer.Write((ushort)0xffff);
        int startOfLength = (int)writer.BaseStream.Position;
        writer.Write((int)0);
        return startOfLength;
    }

    /// <summary>
    /// Writes the tag and a 2-byte zero length, returning its position for
    /// ShortBasedOdsoArrayPropertyFinish.
    /// </summary>
    private int WriteShortBasedOdsoArrayProperty(
        OpenOfficePropertyId tag)
    {
        writer.Write((ushort)tag);
        int startOfShort = (int)writer.BaseStream.Position;
        writer.Write((ushort)0);
        return startOfShort;
    }

    /// <summary>
    /// Writes element 0 (size 4) holding the count, then element 1 with the marker and a 4-byte
    /// length placeholder.
    /// </summary>
    private int WriteLengthOffsetOdsoArrayProperty(
        int arrayOffset)
    {
        writer.Write((ushort)0);
        writer.Write((ushort)4);
        writer.Write(arrayOffset);
        writer.Write((ushort)1);
        writer.Write((ushort)0xffff);
        int startOfLength = (int)writer.BaseStream.Position;
        writer.Write((int)0);
        return startOfLength;
    }

    private int WriteShortBasedOdsoArrayProperty(
        int arrayOffset)
    {
        writer.Write((ushort)0);
        writer.Write((ushort)4);
        writer.Write(arrayOffset);
        writer.Write((ushort)1);
        int startOfShort = (int)writer.BaseStream.Position;
        writer.Write((ushort)0);
        return startOfShort;
    }

    /// <summary>
    /// Measures from startValues to the current end, writes that length back at lengthOffset, and
    /// then returns to the end so later writes append. This requires a seekable stream. For
    /// example, start 100 and end 160 write 60.
    /// </summary>
    private void LengthOffsetOdsoArrayPropertyFinish(int lengthOffset, int startValues)
    {
        int endValues = (int)writer.BaseStream.Position;
        int length = endValues - startValues;
        this.writer.BaseStream.Position = lengthOffset;
        writer.Write((int)length);
        this.writer.BaseStream.Position = endValues;
    }

    /// <summary>
    /// Same back-patch, but the length is stored in a short, so only differences up to 32767 keep
    /// their value.
    /// </summary>
    private void ShortBasedOdsoArrayPropertyFinish(int shortOffset, int startValues)
    {
        int endValues = (int)writer.BaseStream.Position;
        short length = (short)(endValues - startValues);
        this.writer.BaseStream.Position = shortOffset;
        writer.Write(length);
        this.writer.BaseStream.Position = endValues;
    }

    /// <summary>
    /// For a null or empty value, not even the tag is written. The size is the UTF-16 byte count of
    /// the text after it is capped at 255 characters, so it is at most 510.
    /// </summary>
    private void WriteETV(int tag, string value)
    {
        if (CommonHelper.IsNotNullOrEmpty(value) == false)
            return;

        this.writer.Write((ushort)tag);
        value = CheckStringLengthForOdso(value);
        byte[] destination = Encoding.Unicode.GetBytes(value);
        this.writer.Write((ushort)(destination.Length));
        this.writer.Write(destination);
    }

    /// <summary>
    /// The fixed-size overloads write their payload's byte width (4, 2 or 1) as the size.
    /// </summary>
    private void WriteETV(int tag, int value)
    {
        this.writer.Write((ushort)tag);
        this.writer.Write((ushort)4);
        this.writer.Write(value);
    }

    private void WriteETV(int tag, short value)
    {
        this.writer.Write((ushort)tag);
        this.writer.Write((ushort)2);
        this.writer.Write(value);
    }

    private void WriteETV(int tag, byte value)
    {
        this.writer.Write((ushort)tag);
        this.writer.Write((ushort)1);
        this.writer.Write(value);
    }

    private void WriteETV(int tag, byte[] data)
    {
        this.writer.Write((ushort)tag);
        this.writer.Write((ushort)data.Length);
        this.writer.Write(data);
    }

    /// <summary>
    /// The zero tag and zero size pair closes each recipient and field-mapping record.
    /// </summary>
    private void WriteETVWithStartEnd()
    {
        this.writer.Write((ushort)0);
        this.writer.Write((ushort)0);
    }

    /// <summary>
    /// Caps text at DEODLV (255) UTF-16 code units and returns shorter strings unchanged.
    /// </summary>
    private static string CheckStringLengthForOdso(string value)
    {
        if (value.Length <= DEODLV)
        {
            return value;
        }
        return value.Substring(0, DEODLV);
    }
}
