/*
 * Serializes one mail-merge settings object into a binary stream as two consecutive blocks: a
 * fixed-layout merge record, then a tagged property list built from the ODSO header, its
 * recipients and its field mappings. WriteMergeData stores its arguments in fields that every
 * other method reads, so it must run first, and it records each block's start offset and byte
 * length in fileInfo.ᝅ.jjl and fileInfo.ᝅ.jjm. Nested sections are written with placeholder sizes
 * that are back-patched by seeking once their bodies are known, and each property is a short id, a
 * short byte length and the value bytes.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;

#pragma warning disable
internal class MailMergeWriter
{
    /// <summary>
    /// String-kind argument passed to stringPool.ᜀ for both source paths.
    /// </summary>
    private const int SourceStringKind = 3;

    /// <summary>
    /// Written as the string index of a source entry that has no path.
    /// </summary>
    private const int NoStringIndex = 65523;

    /// <summary>
    /// Limit, in chars, applied by Truncate; 255 UTF-16 chars encode to at most 510 bytes, which
    /// fits the short length prefixes.
    /// </summary>
    private const int MaxStringLength = 255;

    private sprᴍ mailMerge;

    private sprᷣ fileInfo;

    private StringPool stringPool;

    private BinaryWriter writer;

    internal void WriteMergeData(sprᴍ mailMerge, sprᷣ fileInfo, StringPool stringPool, BinaryWriter writer)
    {
        // When mailMerge.ᜉ() is true the method returns before touching the fields or the stream,
        // so nothing is written and no offsets are recorded.
        if (mailMerge.ᜉ())
        {
            return;
        }
        this.mailMerge = mailMerge;
        this.fileInfo = fileInfo;
        this.stringPool = stringPool;
        this.writer = writer;
        // The merge record's start offset is taken before writing, and its length comes back from
        // WriteMergeRecord; the int cast assumes the stream position fits in 32 bits.
        this.fileInfo.ᝅ.jjl.lde = (int)this.writer.BaseStream.Position;
        this.fileInfo.ᝅ.jjl.ᜁ = WriteMergeRecord(true);
        WriteOdsoData();
    }

    /// <summary>
    /// Writes the fixed merge record at the current position and returns the number of bytes
    /// written; with includeExtra, a fifth empty string joins the list and mailMerge.egc() is
    /// appended as an int after it.
    /// </summary>
    private int WriteMergeRecord(bool includeExtra)
    {
        int start = (int)writer.BaseStream.Position;
        bool hasDataSource = StringHelper.ᜋ(mailMerge.ᜎ());
        bool hasHeaderSource = StringHelper.ᜋ(mailMerge.efz());
        // Flags short: bit 0 always set, bit 1 data source present, bit 2 header source present,
        // bits 3 to 6 the low four bits of egc(), bit 10 when ᜈ() is false, and ᜌ() from bit 13
        // up. Example: data source only, egc() 5, ᜈ() true, ᜌ() 0 gives 1 | 2 | 40 = 43. Bits
        // above 15 are dropped by the short cast.
        int flags = 0;
        flags |= 1;
        flags |= hasDataSource ? 2 : 0;
        flags |= hasHeaderSource ? 4 : 0;
        flags |= ((int)mailMerge.egc() & 15) << 3;
        flags |= !mailMerge.ᜈ() ? 1024 : 0;
        flags |= (int)mailMerge.ᜌ() << 13;
        writer.Write((short)flags);
        // Header-source presence is repeated as a whole byte, followed by a zero byte.
        writer.Write((byte)(hasHeaderSource ? 1 : 0));
        writer.Write((byte)0);
        writer.Write(mailMerge.ᜅ());

        // Without a data source the entry keeps type None and the no-string index; the fields ᜅ
        // and ᜆ are filled only when the type equals the enum's default value.
        DataSourceEntry dataSource = new DataSourceEntry();
        dataSource.ksa = MailMergeDataType.None;
        dataSource.ᜇ = NoStringIndex;
        if (hasDataSource)
        {
            dataSource.ksa = mailMerge.ᜑ();
            dataSource.ᜇ = stringPool.ᜀ(SourceStringKind, mailMerge.ᜎ());
            dataSource.ᜁ = mailMerge.ega();
            if (dataSource.ksa == default(MailMergeDataType))
            {
                dataSource.ᜅ = mailMerge.ᜀ();
                dataSource.ᜆ = mailMerge.ᜄ();
            }
        }
        dataSource.ᜀ(writer);

        // Same pattern as the data-source entry, but an absent header source defaults to TextFile,
        // and its path and extra fields come from efz(), ᜏ() and ᜇ().
        DataSourceEntry headerSource = new DataSourceEntry();
        headerSource.ksa = MailMergeDataType.TextFile;
        headerSource.ᜇ = NoStringIndex;
        if (hasHeaderSource)
        {
            headerSource.ksa = mailMerge.ᜑ();
            headerSource.ᜇ = stringPool.ᜀ(SourceStringKind, mailMerge.efz());
            headerSource.ᜁ = mailMerge.ega();
            if (headerSource.ksa == default(MailMergeDataType))
            {
                headerSource.ᜅ = mailMerge.ᜏ();
                headerSource.ᜆ = mailMerge.ᜇ();
            }
        }
        headerSource.ᜀ(writer);

        // Options short: bit 0 from ᜃ(), ᜂ() minus one from bit 1, bit 7 when ᜍ() is false; for
        // example ᜂ() equal to 3 with the other two false gives (2 << 1) | 128 = 132.
        int options = 0;
        options |= mailMerge.ᜃ() ? 1 : 0;
        options |= ((int)mailMerge.ᜂ() - 1) << 1;
        options |= !mailMerge.ᜍ() ? 128 : 0;
        writer.Write((short)options);
        writer.Write((short)18080);

        // The length prefix is the byte count of the truncated text, or zero with no bytes
        // following when ᜐ() fails the StringHelper.ᜋ check.
        if (StringHelper.ᜋ(mailMerge.ᜐ()))
        {
            string text = Truncate(mailMerge.ᜐ());
            writer.Write((short)FormStringReader.GetUnicodeByteCount(text));
            FormStringReader.WriteUnicodeBytes(text, writer);
        }
        else
        {
            writer.Write((short)0);
        }

        // Empty strings hold the second slot and, with includeExtra, a fifth; the whole list is
        // written by sprῡ.ᜀ.
        StringCollection strings = new StringCollection();
        strings.Add(mailMerge.ᜊ());
        strings.Add("");
        strings.Add(mailMerge.egb());
        strings.Add(mailMerge.ᜁ());
        if (includeExtra)
        {
            strings.Add("");
        }
        sprῡ.ᜀ(writer, strings);
        if (includeExtra)
        {
            writer.Write((int)mailMerge.egc());
        }
        // Measured from the position captured on entry, so the length covers every byte written
        // above.
        return (int)writer.BaseStream.Position - start;
    }

    /// <summary>
    /// Writes the property block and records its start offset and total length in fileInfo.ᝅ.jjm.
    /// The six header properties come first with fixed ids; the overload picked by each value's
    /// static type sets the length, so id 16 is a 4-byte int, id 17 a 2-byte short and id 18 a
    /// 4-byte int holding 0 or 1.
    /// </summary>
    private void WriteOdsoData()
    {
        fileInfo.ᝅ.jjm.lde = (int)writer.BaseStream.Position;
        OdsoHeader header = mailMerge.egd();
        WriteProperty(0, header.ᜅ());
        WriteProperty(1, header.ᜆ());
        WriteProperty(2, header.ᜁ());
        WriteProperty(16, (int)header.ᜄ());
        WriteProperty(17, (short)header.ᜃ());
        WriteProperty(18, header.ᜇ() ? 1 : 0);
        WriteRecipients();
        WriteFieldMappings();
        fileInfo.ᝅ.jjm.ᜁ = (int)writer.BaseStream.Position - fileInfo.ᝅ.jjm.lde;
    }

    /// <summary>
    /// An empty collection writes nothing, not even the property id. Otherwise the layout is a long
    /// property header, a long collection header with the count, then each recipient's property
    /// list; both size slots are back-patched after the loop.
    /// </summary>
    private void WriteRecipients()
    {
        OdsoRecipientDataCollection recipients = mailMerge.egd().ᜈ();
        if (recipients.Count == 0)
        {
            return;
        }
        int propertySizePosition = BeginLongProperty(OpenOfficePropertyId.RecipientInfo);
        int propertyStart = (int)writer.BaseStream.Position;
        int collectionSizePosition = BeginLongCollection(recipients.Count);
        int collectionStart = (int)writer.BaseStream.Position;
        foreach (OdsoRecipientData recipient in recipients)
        {
            WriteRecipient(recipient);
        }
        // Each size counts bytes after its own placeholder, so the property size includes the
        // collection header and the collection size does not; EndLongSize restores the position,
        // so the two calls may run in either order.
        EndLongSize(propertySizePosition, propertyStart);
        EndLongSize(collectionSizePosition, collectionStart);
    }

    /// <summary>
    /// Properties at their default are omitted: an active recipient writes no id 1, a zero hash no
    /// id 3 and a null tag no id 4; id 2 is always written, and the terminator closes the list.
    /// </summary>
    private void WriteRecipient(OdsoRecipientData recipient)
    {
        if (!recipient.Active)
        {
            WriteProperty(1, (byte)0);
        }
        WriteProperty(2, recipient.Column);
        if (recipient.Hash != 0)
        {
            WriteProperty(3, recipient.Hash);
        }
        if (recipient.UniqueTag != null)
        {
            WriteProperty(4, recipient.UniqueTag);
        }
        WriteTerminator();
    }

    /// <summary>
    /// Same framing as WriteRecipients but with 2-byte size slots, so both sizes are stored as
    /// shorts.
    /// </summary>
    private void WriteFieldMappings()
    {
        FieldMappingCollection mappings = mailMerge.egd().ᜂ();
        if (mappings.ᜀ() == 0)
        {
            return;
        }
        int propertySizePosition = BeginShortProperty(OpenOfficePropertyId.FieldMapInfo);
        int propertyStart = (int)writer.BaseStream.Position;
        int collectionSizePosition = BeginShortCollection(mappings.ᜀ());
        int collectionStart = (int)writer.BaseStream.Position;
        foreach (MailMergeSettings mapping in mappings)
        {
            WriteFieldMapping(mapping);
        }
        EndShortSize(propertySizePosition, propertyStart);
        EndShortSize(collectionSizePosition, collectionStart);
    }

    /// <summary>
    /// Only column mappings carry properties; any other type still writes a terminator, so every
    /// entry counted in the collection header has a matching list.
    /// </summary>
    private void WriteFieldMapping(MailMergeSettings mapping)
    {
        OdsoFieldMappingType mappingType = mapping.GetMappingType();
        if (mappingType == OdsoFieldMappingType.Column)
        {
            // The literal 1 binds to the int overload, so this value takes 4 bytes.
            WriteProperty(1, 1);
            WriteProperty(2, mapping.GetTableName());
            WriteProperty(3, mapping.GetSourcePath());
            WriteProperty(4, mapping.GetRecordNumber());
        }
        WriteTerminator();
    }

    /// <summary>
    /// Writes the id and a -1 marker, then reserves a 4-byte size and returns its offset for
    /// EndLongSize.
    /// </summary>
    private int BeginLongProperty(OpenOfficePropertyId propertyId)
    {
        writer.Write((short)propertyId);
        writer.Write((short)(-1));
        int position = (int)writer.BaseStream.Position;
        writer.Write(0);
        return position;
    }

    /// <summary>
    /// Writes the id and reserves a 2-byte size, returning its offset for EndShortSize.
    /// </summary>
    private int BeginShortProperty(OpenOfficePropertyId propertyId)
    {
        writer.Write((short)propertyId);
        int position = (int)writer.BaseStream.Position;
        writer.Write((short)0);
        return position;
    }

    /// <summary>
    /// Collection header: shorts 0 and 4, the int count, shorts 1 and -1, then a reserved 4-byte
    /// size whose offset is returned.
    /// </summary>
    private int BeginLongCollection(int count)
    {
        writer.Write((short)0);
        writer.Write((short)4);
        writer.Write(count);
        writer.Write((short)1);
        writer.Write((short)(-1));
        int position = (int)writer.BaseStream.Position;
        writer.Write(0);
        return position;
    }

    /// <summary>
    /// Same as BeginLongCollection without the -1 marker and with a 2-byte size slot.
    /// </summary>
    private int BeginShortCollection(int count)
    {
        writer.Write((short)0);
        writer.Write((short)4);
        writer.Write(count);
        writer.Write((short)1);
        int position = (int)writer.BaseStream.Position;
        writer.Write((short)0);
        return position;
    }

    /// <summary>
    /// Seeks back to the reserved slot, writes the body length measured from startPosition to the
    /// current end, then returns to the end so later writes append.
    /// </summary>
    private void EndLongSize(int sizePosition, int startPosition)
    {
        int position = (int)writer.BaseStream.Position;
        int value = position - startPosition;
        writer.BaseStream.Position = sizePosition;
        writer.Write(value);
        writer.BaseStream.Position = position;
    }

    private void EndShortSize(int sizePosition, int startPosition)
    {
        int position = (int)writer.BaseStream.Position;
        // Only the low 16 bits of the length are kept by the cast.
        short value = (short)(position - startPosition);
        writer.BaseStream.Position = sizePosition;
        writer.Write(value);
        writer.BaseStream.Position = position;
    }

    /// <summary>
    /// A value that fails StringHelper.ᜋ writes nothing, not even the id. Otherwise the text is cut
    /// to 255 chars and written as UTF-16 little-endian bytes after a byte-count prefix, so 3 chars
    /// give a length of 6.
    /// </summary>
    private void WriteProperty(int id, string value)
    {
        if (!StringHelper.ᜋ(value))
        {
            return;
        }
        writer.Write((short)id);
        value = Truncate(value);
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        writer.Write((short)bytes.Length);
        writer.Write(bytes);
    }

    private void WriteProperty(int id, int value)
    {
        writer.Write((short)id);
        writer.Write((short)4);
        writer.Write(value);
    }

    private void WriteProperty(int id, short value)
    {
        writer.Write((short)id);
        writer.Write((short)2);
        writer.Write(value);
    }

    private void WriteProperty(int id, byte value)
    {
        writer.Write((short)id);
        writer.Write((short)1);
        writer.Write(value);
    }

    /// <summary>
    /// The length prefix is the array length cast to short.
    /// </summary>
    private void WriteProperty(int id, byte[] value)
    {
        writer.Write((short)id);
        writer.Write((short)value.Length);
        writer.Write(value);
    }

    /// <summary>
    /// An id of 0 with length 0 ends one entry's property list.
    /// </summary>
    private void WriteTerminator()
    {
        writer.Write((short)0);
        writer.Write((short)0);
    }

    /// <summary>
    /// Keeps the first 255 chars; shorter strings are returned as they are.
    /// </summary>
    private static string Truncate(string value)
    {
        if (value.Length <= MaxStringLength)
        {
            return value;
        }
        return value.Substring(0, MaxStringLength);
    }
}
