using System.Collections;
using System.IO;

/// <summary>
/// A list record whose entries are 32-bit values and whose items are masked value records.
/// </summary>
internal class IndexedRecord : ListRecord2
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:IndexedRecord"/> class.
    /// </summary>
    /// <param name="value">The value passed to the base record.</param>
    internal IndexedRecord(long value) : base(value)
    {
        SetVersion(4L);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the keys.
    /// </summary>
    internal ArrayList Keys
    {
        get { return entries; }
    }

    /// <summary>
    /// Gets the values.
    /// </summary>
    internal ArrayList Values
    {
        get { return items; }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Reads an entry.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The entry.</returns>
    protected override object ReadEntry(BinaryReader reader)
    {
        return BinaryHelper.ReadUInt32AsLong(reader);
    }

    /// <summary>
    /// Reads an embedded record and moves past it.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The record.</returns>
    protected override object ReadEmbedded(BinaryReader reader)
    {
        long position = reader.BaseStream.Position;
        MaskedValueRecord record = new MaskedValueRecord();
        record.Load(reader);
        reader.BaseStream.Position = position + GetVersion();
        return record;
    }

    /// <summary>
    /// Writes an entry.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="value">The value.</param>
    protected override void WriteValue(BinaryWriter writer, object value)
    {
        BinaryHelper.WriteInt32FromLong(writer, (long)value);
    }

    /// <summary>
    /// Writes an embedded record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="value">The record.</param>
    protected override void WriteEmbedded(BinaryWriter writer, object value)
    {
        MaskedValueRecord record = (MaskedValueRecord)value;
        record.Write(writer);
    }
    #endregion
}
// class IndexedRecord
