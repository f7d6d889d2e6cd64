/*
 * Specializes RecordBase4 for keys read as long values and entries read as MaskedValueRecord. It
 * exposes the base's key and value lists, and the constructor fixes each entry slot at 4 bytes.
 */
using System.Collections;
using System.IO;

internal class OffsetTable : RecordBase4
{
    #region Constructors
    internal OffsetTable(long value)
        : base(value)
    {
        SetEntrySize(4L);
    }
    #endregion

    #region Properties
    internal ArrayList Keys
    {
        get { return m_keys; }
    }

    internal ArrayList Values
    {
        get { return m_values; }
    }
    #endregion

    #region Methods
    protected override object ReadValue(BinaryReader reader)
    {
        return BinaryHelper.ReadLong(reader);
    }

    protected override object ReadEntry(BinaryReader reader)
    {
        long position = reader.BaseStream.Position;
        MaskedValueRecord record = new MaskedValueRecord();
        record.Load(reader);
        // Jumping to the slot start plus the entry size leaves the reader at the next slot however
        // many bytes the record itself consumed.
        reader.BaseStream.Position = position + GetEntrySize();
        return record;
    }

    protected override void WriteValue(BinaryWriter writer, object value)
    {
        BinaryHelper.Write(writer, (long)value);
    }

    protected override void WriteEntry(BinaryWriter writer, object value)
    {
        MaskedValueRecord record = (MaskedValueRecord)value;
        record.Save(writer);
    }
    #endregion
}
