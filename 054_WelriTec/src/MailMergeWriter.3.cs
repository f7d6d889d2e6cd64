/*
 * Serializes mail merge settings into the writer as two consecutive blocks and records each
 * block's start offset and byte length in fields of the fib object. Write stores the settings,
 * fib, string table and writer in fields that every other method reads, then runs WriteMailMerge
 * and WriteOdso in that order, so the second block starts right where the first ends. The first
 * block has a fixed layout of flags, two source entries and strings. The second is a run of
 * id-and-size properties plus recipient and field-mapping arrays, whose size fields are written as
 * zero placeholders and patched once their contents are known.
 */
using System;
using System.Collections.Specialized;
using System.IO;

using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;

internal class MailMergeWriter
{
    private const int DataSourceStringKind = 3;
    private const int NoStringIndex = 65523;
    private const int MaxStringLength = 255;
    private sprᴍ settings;
    private sprᷥ fib;
    private StringTable stringTable;
    private BinaryWriter writer;
    /// <summary>
    /// When settings.ᜉ() is true, nothing is written and the fib offsets are left untouched.
    /// Otherwise the fields must be set before the two block writers run, because both read them
    /// instead of taking parameters.
    /// </summary>
    internal void Write(sprᴍ settings, sprᷥ fib, StringTable stringTable, BinaryWriter writer)
    {
        if (settings.ᜉ())
        {
            return;
        }
        this.settings = settings;
        this.fib = fib;
        this.stringTable = stringTable;
        this.writer = writer;
        // The offset is captured before writing, and WriteMailMerge returns the bytes written
        // since its own start. Together they give this block's start and length.
        this.fib.ᝅ.jjf.lcy = (int)this.writer.BaseStream.Position;
        this.fib.ᝅ.jjf.ᜁ = this.WriteMailMerge(true);
        this.WriteOdso();
    }
    private int WriteMailMerge(bool writeExtra)
    {
        MailMergeEntry dataSource = default(MailMergeEntry);
        MailMergeEntry headerSource = default(MailMergeEntry);
        int start = (int)this.writer.BaseStream.Position;
        bool hasDataSource = StringUtil.ᜋ(this.settings.ᜎ());
        bool hasHeaderSource = StringUtil.ᜋ(this.settings.efu());
        // Bit layout: bit 0 is always set, bit 1 marks a data source, bit 2 a header source, bits
        // 3-6 take the low four bits of efx(), bit 10 is set when ᜈ() is false, and ᜌ() goes from
        // bit 13 up. Example: data source only, efx() = 2, ᜈ() true, ᜌ() = 0 gives 1 | 2 | 16 =
        // 19.
        int flags = 0;
        flags |= 1;
        flags |= (hasDataSource ? 2 : 0);
        flags |= (hasHeaderSource ? 4 : 0);
        flags |= ((int)this.settings.efx() & 15) << 3;
        flags |= (this.settings.ᜈ() ? 0 : 1024);
        flags |= (int)this.settings.ᜌ() << 13;
        this.writer.Write((short)flags);
        this.writer.Write((byte)(hasHeaderSource ? 1 : 0));
        this.writer.Write((byte)0);
        this.writer.Write(this.settings.ᜅ());
        // Without a data source the entry is still written, with type None and string index 65523
        // in place of a string table reference.
        dataSource = new MailMergeEntry();
        dataSource.kru = WelriTec.MailMergeDataType.None;
        dataSource.ᜇ = 65523;
        if (hasDataSource)
        {
            dataSource.kru = this.settings.ᜑ();
            // The source string is added to the string table under kind 3, and the entry stores
            // the returned index rather than the text.
            dataSource.ᜇ = this.stringTable.ᜀ(3, this.settings.ᜎ());
            dataSource.ᜁ = this.settings.efv();
            if (dataSource.kru == WelriTec.MailMergeDataType.TextFile)
            {
                dataSource.ᜅ = this.settings.ᜀ();
                dataSource.ᜆ = this.settings.ᜄ();
            }
        }
        dataSource.ᜀ(this.writer);
        // Unlike the data source, the header entry defaults to TextFile. It takes the same type
        // (ᜑ()) and efv() value as the data source, but its own ᜏ() and ᜇ() values when it is a
        // text file.
        headerSource = new MailMergeEntry();
        headerSource.kru = WelriTec.MailMergeDataType.TextFile;
        headerSource.ᜇ = 65523;
        if (hasHeaderSource)
        {
            headerSource.kru = this.settings.ᜑ();
            headerSource.ᜇ = this.stringTable.ᜀ(3, this.settings.efu());
            headerSource.ᜁ = this.settings.efv();
            if (headerSource.kru == WelriTec.MailMergeDataType.TextFile)
            {
                headerSource.ᜅ = this.settings.ᜏ();
                headerSource.ᜆ = this.settings.ᜇ();
            }
        }
        headerSource.ᜀ(this.writer);
        // Bit 0 comes from ᜃ(), bit 7 is set when ᜍ() is false, and ᜂ() minus one is shifted into
        // bit 1 upward. Example: ᜃ() true, ᜂ() = 3, ᜍ() false gives 1 | 4 | 128 = 133.
        int viewFlags = 0;
        viewFlags |= (this.settings.ᜃ() ? 1 : 0);
        viewFlags |= ((int)this.settings.ᜂ() - 1) << 1;
        viewFlags |= (this.settings.ᜍ() ? 0 : 128);
        this.writer.Write((short)viewFlags);
        this.writer.Write((short)18080);
        if (StringUtil.ᜋ(this.settings.ᜐ()))
        {
            string text = Truncate(this.settings.ᜐ());
            this.writer.Write((short)sprᢆ.ᜁ(text));
            sprᢆ.ᜂ(text, this.writer);
        }
        else
        {
            // With no string, only a zero 16-bit value is written and no text follows.
            this.writer.Write((short)0);
        }
        // The positions in this list are fixed, with empty strings filling two slots. writeExtra
        // adds a fifth empty entry and a trailing 32-bit efx() value.
        StringCollection stringCollection = new StringCollection();
        stringCollection.Add(this.settings.ᜊ());
        stringCollection.Add("");
        stringCollection.Add(this.settings.efw());
        stringCollection.Add(this.settings.ᜁ());
        if (writeExtra)
        {
            stringCollection.Add("");
        }
        sprῢ.ᜀ(this.writer, stringCollection);
        if (writeExtra)
        {
            this.writer.Write((int)this.settings.efx());
        }
        return (int)this.writer.BaseStream.Position - start;
    }
    private void WriteOdso()
    {
        // The start offset is recorded first so the length on the last line can be derived from
        // it.
        this.fib.ᝅ.jjg.lcy = (int)this.writer.BaseStream.Position;
        OdsoSettings odso = this.settings.efy();
        // Each call writes a 16-bit id and a 16-bit byte count before the value. The int at id 16,
        // for example, takes 2 + 2 + 4 = 8 bytes.
        this.WriteProperty(0, odso.ᜅ());
        this.WriteProperty(1, odso.ᜆ());
        this.WriteProperty(2, odso.ᜁ());
        this.WriteProperty(16, (int)odso.ᜄ());
        this.WriteProperty(17, (short)odso.ᜃ());
        this.WriteProperty(18, odso.ᜇ() ? 1 : 0);
        this.WriteRecipients();
        this.WriteFieldMappings();
        this.fib.ᝅ.jjg.ᜁ = (int)this.writer.BaseStream.Position - this.fib.ᝅ.jjg.lcy;
    }
    private void WriteRecipients()
    {
        WelriTec.OdsoRecipientDataCollection odsoRecipientDataCollection = this.settings.efy().ᜈ();
        // An empty collection writes no property at all, not even an empty array.
        if (odsoRecipientDataCollection.Count == 0)
        {
            return;
        }
        // The outer size is measured from just after its placeholder, so it covers the array
        // header plus all recipients. The inner size covers only the recipients. With 40 bytes of
        // recipients, the inner size is 40 and the outer is 40 + 16 = 56.
        int offset = this.BeginLongProperty(OpenOfficePropertyId.RecipientInfo);
        int offset2 = (int)this.writer.BaseStream.Position;
        int offset3 = this.BeginLongArray(odsoRecipientDataCollection.Count);
        int offset4 = (int)this.writer.BaseStream.Position;
        foreach (WelriTec.OdsoRecipientData recipientData in odsoRecipientDataCollection)
        {
            this.WriteRecipient(recipientData);
        }
        this.PatchLongSize(offset, offset2);
        this.PatchLongSize(offset3, offset4);
    }
    private void WriteRecipient(WelriTec.OdsoRecipientData recipient)
    {
        // Active recipients omit id 1, a zero Hash omits id 3, and a null UniqueTag omits id 4.
        // Only the column at id 2 is always present, and every recipient ends with a terminator.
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
    private void WriteFieldMappings()
    {
        RecipientList fieldMapList = this.settings.efy().ᜂ();
        if (fieldMapList.ᜀ() == 0)
        {
            return;
        }
        int offset = this.BeginShortProperty(OpenOfficePropertyId.FieldMapInfo);
        int offset2 = (int)this.writer.BaseStream.Position;
        // Works like WriteRecipients, except that the sizes are 16-bit and the array header is 12
        // bytes instead of 16.
        int offset3 = this.BeginShortArray(fieldMapList.ᜀ());
        int offset4 = (int)this.writer.BaseStream.Position;
        foreach (FieldMapping item in fieldMapList)
        {
            this.WriteFieldMapping(item);
        }
        this.PatchShortSize(offset, offset2);
        this.PatchShortSize(offset3, offset4);
    }
    private void WriteFieldMapping(FieldMapping mapping)
    {
        WelriTec.OdsoFieldMappingType odsoFieldMappingType = mapping.ᜃ();
        // Non-column mappings still write a terminator, so the number of entries keeps matching
        // the count in the array header.
        if (odsoFieldMappingType == WelriTec.OdsoFieldMappingType.Column)
        {
            this.WriteProperty(1, 1);
            this.WriteProperty(2, mapping.ᜁ());
            this.WriteProperty(3, mapping.ᜆ());
            this.WriteProperty(4, mapping.ᜅ());
            this.WriteTerminator();
        }
        else
        {
            this.WriteTerminator();
        }
    }
    /// <summary>
    /// Writes the id and a -1 marker, then reserves a 32-bit size. It returns the placeholder's
    /// offset, which PatchLongSize needs later.
    /// </summary>
    private int BeginLongProperty(OpenOfficePropertyId propertyId)
    {
        this.writer.Write((short)propertyId);
        this.writer.Write((short)(-1));
        int position = (int)this.writer.BaseStream.Position;
        this.writer.Write(0);
        return position;
    }
    private int BeginShortProperty(OpenOfficePropertyId propertyId)
    {
        this.writer.Write((short)propertyId);
        int position = (int)this.writer.BaseStream.Position;
        this.writer.Write((short)0);
        return position;
    }
    /// <summary>
    /// The header is 16 bytes, and its last 4 bytes are the size placeholder whose offset is
    /// returned.
    /// </summary>
    private int BeginLongArray(int count)
    {
        this.writer.Write((short)0);
        this.writer.Write((short)4);
        this.writer.Write(count);
        this.writer.Write((short)1);
        this.writer.Write((short)(-1));
        int position = (int)this.writer.BaseStream.Position;
        this.writer.Write(0);
        return position;
    }
    private int BeginShortArray(int count)
    {
        this.writer.Write((short)0);
        this.writer.Write((short)4);
        this.writer.Write(count);
        this.writer.Write((short)1);
        int position = (int)this.writer.BaseStream.Position;
        this.writer.Write((short)0);
        return position;
    }
    /// <summary>
    /// Writes the bytes written since dataStart into the placeholder, then restores the position so
    /// writing continues at the end.
    /// </summary>
    private void PatchLongSize(int sizeOffset, int dataStart)
    {
        int position = (int)this.writer.BaseStream.Position;
        int value = position - dataStart;
        this.writer.BaseStream.Position = sizeOffset;
        this.writer.Write(value);
        this.writer.BaseStream.Position = position;
    }
    private void PatchShortSize(int sizeOffset, int dataStart)
    {
        int position = (int)this.writer.BaseStream.Position;
        short value = (short)((long)position - (long)((ulong)dataStart));
        this.writer.BaseStream.Position = sizeOffset;
        this.writer.Write(value);
        this.writer.BaseStream.Position = position;
    }
    private void WriteProperty(int id, string value)
    {
        // A value for which StringUtil.ᜋ is false writes nothing, so the id is absent from the
        // output.
        if (!StringUtil.ᜋ(value))
        {
            return;
        }
        this.writer.Write((short)id);
        value = Truncate(value);
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
        // The size is the UTF-16 byte count, so a 255-character string gives 510.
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
    /// Two zero 16-bit values (4 bytes) end a recipient or field-mapping entry.
    /// </summary>
    private void WriteTerminator()
    {
        this.writer.Write((short)0);
        this.writer.Write((short)0);
    }
    /// <summary>
    /// Strings over 255 characters keep their first 255. A 300-character value loses its last 45.
    /// </summary>
    private static string Truncate(string value)
    {
        if (value.Length <= 255)
        {
            return value;
        }
        return value.Substring(0, 255);
    }
    public MailMergeWriter() { }
}
